using System;
using System.Configuration;
using System.Globalization;

namespace Scout.Platform.Foundation.Components.Configuration
{
    /// <summary>
    /// Конфигурация подсистемы.
    /// </summary>
    public class SpfConfiguration : ISpfConfiguration
    {
        /// <summary>
        /// Конфигурация.
        /// </summary>
        private readonly System.Configuration.Configuration _configuration;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="configuration">Конфигурация.</param>
        private SpfConfiguration(System.Configuration.Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Открыть конфигурацию подсистемы.
        /// </summary>
        /// <returns>Конфигурация подсистемы.</returns>
        public static SpfDataResult<ISpfConfiguration> OpenAppConfig()
        {
            System.Configuration.Configuration config;

            try
            {
                // Opens the configuration file of the running executable; a failure is returned as
                // an error instead of being thrown.
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            catch (Exception ex)
            {
                return new SpfError("Ошибка загрузки конфигурации.", ex);
            }

            return new SpfConfiguration(config);
        }

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public object GetObjectParam(string name) => GetAppSettingsParam(name);

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public string GetStringParam(string name) => GetAppSettingsParam(name);

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public bool? GetBoolParam(string name)
        {
            string param = GetAppSettingsParam(name);
            // Missing or unparsable values give null, so callers can supply their own default.
            return !bool.TryParse(param, out bool v) ? (bool?)null : v;
        }

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetObjectParam(string name, object value) => SetAppSettingsParam(name, value?.ToString());

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetStringParam(string name, string value) => SetAppSettingsParam(name, value);

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetInt32Param(string name, int value) => SetAppSettingsParam(name, value.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetTimeSpanParam(string name, TimeSpan value) => SetAppSettingsParam(name, value.ToString());

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetBoolParam(string name, bool value) => SetAppSettingsParam(name, value.ToString());

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public int? GetInt32Param(string name)
        {
            string param = GetAppSettingsParam(name);
            return !int.TryParse(param, out int i) ? (int?)null : i;
        }

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public DateTime? GetDateUtcParam(string name)
        {
            string param = GetAppSettingsParam(name);
            // The fixed format and invariant culture keep reads independent of the machine locale;
            // the result is labelled UTC without any conversion.
            return !DateTime.TryParseExact(param, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var dt) ? (DateTime?)null : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
        }

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public DateTime? GetDateTimeUtcParam(string name)
        {
            string param = GetAppSettingsParam(name);
            return !DateTime.TryParseExact(param, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var dt) ? (DateTime?)null : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
        }

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetDateUtcParam(string name, DateTime value) => SetAppSettingsParam(name, value.ToString("dd.MM.yyyy"));

        /// <summary>
        /// Установить параметр настроек.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void SetDateTimeUtcParam(string name, DateTime value) => SetAppSettingsParam(name, value.ToString("dd.MM.yyyy HH:mm:ss"));

        /// <summary>
        /// Получить параметр настроек по имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public TimeSpan? GetTimeSpanParam(string name)
        {
            string param = GetAppSettingsParam(name);
            return TimeSpan.TryParse(param, CultureInfo.InvariantCulture, out var dt) ? (TimeSpan?)dt : null;
        }

        /// <summary>
        /// Получить параметр конфигурации приложения.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра, либо null.</returns>
        private string GetAppSettingsParam(string name)
        {
            // Keys are lower-cased on both read and write so lookups ignore case, but keys written
            // in the file in other case are not found.
            name = name?.ToLowerInvariant();

            if (string.IsNullOrEmpty(name))
                return null;

            var config = _configuration;
            if (config == null)
                return null;

            var settings = config.AppSettings?.Settings;
            if (settings == null)
                return null;

            try
            {
                var value = settings[name]?.Value;
                // Empty values count as missing, and values are trimmed, so "  5 " is read as 5.
                return string.IsNullOrEmpty(value) ? null : value.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Установить параметр конфигурации приложения.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Описание параметра.</param>
        private void SetAppSettingsParam(string name, string value)
        {
            name = name?.ToLowerInvariant();

            if (string.IsNullOrEmpty(name))
                return;

            var config = _configuration;
            if (config == null)
                return;

            var settings = config.AppSettings?.Settings;
            if (settings == null)
                return;

            try
            {
                // Removing first keeps a single value per key, since Add on an existing key would
                // append to it.
                settings.Remove(name);
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                settings.Add(name, value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Сохранить конфигурацию.
        /// </summary>
        public void Save() => _configuration?.Save();
    }
}

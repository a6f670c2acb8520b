/*
 * Keeps an object of type T in step with a JSON file on disk. Start loads the file, or writes a
 * default T when the file is missing, and only then starts a periodic worker that calls
 * UpdateConfig. UpdateConfig compares the file's last write time with _lastChange and reloads when
 * the file is newer, raising ConfigUpdated after a good read. Config and _lastChange are written
 * both on the Start path and by the worker callback. On a failed read the previous Config stays in
 * place.
 */
using System;
using System.IO;
using Scout.Platform.Foundation.Components.Diagnostics;
using Newtonsoft.Json;

namespace Scout.Platform.Foundation.Components.CustomConfigProvider
{
    /// <summary>
    /// Handlers receive the same T instance the provider holds in Config, so changes made to it in
    /// a handler are visible through the provider until the next reload replaces it.
    /// </summary>
    public class DocumentsReadyEventArgs<T> where T: class, new()
    {
        public T Config { get; }

        public DocumentsReadyEventArgs(T config)
        {
            Config = config;
        }
    }
    public delegate void DocumentsReadyEventHandler<T>(object sender, DocumentsReadyEventArgs<T> args) where T: class, new();
    
    public class FluentConfigProvider<T>
        where T: class, new()
    {
        private readonly string _configPath;
        private readonly SpfWorker _configUpdateWorker;
        private readonly SpfComponentDiagnosticsContext _diagnostics;
        /// <summary>
        /// Stays at DateTime.MinValue until a read at start succeeds; UpdateConfig reloads only
        /// when the file's write time is later than this value.
        /// </summary>
        private DateTime _lastChange;
        public event DocumentsReadyEventHandler<T> ConfigUpdated;
        
        public DateTime LastChange
        {
            get { return _lastChange; }
        }

        public T Config { get; private set; }

        public FluentConfigProvider(string configPath, TimeSpan updatePeriod, ISpfLogger logger = null, string logAlias = null)
        {
            _configPath = configPath;
            _diagnostics = new SpfComponentDiagnosticsContext(logger, logAlias);
            _configUpdateWorker = new SpfWorker(updatePeriod, UpdateConfig);
        }

        /// <summary>
        /// SpfResult is built from and tested as a bool here; a failed InitConfig is returned as is
        /// and the worker is never started, so no polling happens.
        /// </summary>
        public SpfResult Start()
        {
            var result = InitConfig();
            if (!result)
            {
                return result;
            }
            _configUpdateWorker.Start();
            return true;
        }

        public void Stop()
        {
            _configUpdateWorker.Stop();
        }

        private SpfResult InitConfig()
        {
            var fileInfo = new FileInfo(_configPath);
            if (!fileInfo.Exists)
            {
                // Because _lastChange is left at its default on this path, the first worker tick
                // sees the new file as newer, reads it back and raises ConfigUpdated.
                return CreateAndWriteConfig(fileInfo);
            }
            var readResult = ReadConfig();
            if (!readResult)
            {
                return readResult;
            }
            LogConfigRead();
            // Taken after the read, so a write landing during start is not seen again as a change.
            UpdateLastChange(fileInfo);
            return true;
        }

        private SpfResult CreateAndWriteConfig(FileInfo fileInfo)
        {
            try
            {
                Config = new T();
                var configJson = JsonConvert.SerializeObject(Config);
                CreateDirectoryIfNotExists(fileInfo.Directory);
                File.WriteAllText(_configPath, configJson);
                _diagnostics?.LogDebug($"Создан и записан в файл конфиг {_configPath}: {configJson}");
            }
            catch (Exception e)
            {
                return new SpfError("Ошибка инициализации файла конфига", e);
            }
            return true;
        }

        private void CreateDirectoryIfNotExists(DirectoryInfo directoryInfo)
        {
            // Directory is null for a path with no parent, such as a root, and then nothing is
            // created.
            if (directoryInfo != null
                && !Directory.Exists(directoryInfo.FullName))
            {
                Directory.CreateDirectory(directoryInfo.FullName);
            }
        }

        private void LogConfigRead()
        {
            var configJson = JsonConvert.SerializeObject(Config);
            _diagnostics?.LogDebug($"Прочитан конфиг {_configPath}: {configJson}");
        }

        private void UpdateLastChange(FileInfo fileInfo)
        {
            // The FileInfo cached its attributes at the Exists check, so it is refreshed to get
            // the current write time.
            fileInfo.Refresh();
            _lastChange = fileInfo.LastWriteTimeUtc;
        }

        private void UpdateConfig()
        {
            var fileInfo = new FileInfo(_configPath);
            var fileLastChange = fileInfo.LastWriteTimeUtc;
            if (fileLastChange <= _lastChange)
            {
                return;
            }
            var result = ReadConfig();
            // Advanced even when the read fails, so a broken file is not read again on each tick,
            // only after it is written once more.
            _lastChange = fileLastChange;

            if (result.IsSuccess)
            {
                // Handlers run before the debug log line, and an exception thrown by a handler
                // leaves this method before that line is logged.
                ConfigUpdated?.Invoke(this, new DocumentsReadyEventArgs<T>(Config));
                var configJson = JsonConvert.SerializeObject(Config);
                _diagnostics.LogDebug($"Изменился конфиг {_configPath}: {configJson}");
            }
        }

        private SpfResult ReadConfig()
        {
            try
            {
                var json = File.ReadAllText(_configPath);
                // Config is replaced only when the file deserializes to a non-null value.
                var config = JsonConvert.DeserializeObject<T>(json);
                if (config == null)
                {
                    throw new InvalidDataException("Файл конфига пуст");
                }
                Config = config;
            }
            catch (Exception e)
            {
                // Any failure, including an empty or null JSON result, is recorded in the
                // diagnostics context and returned as the failed result.
                return _diagnostics.SetError($"Ошибка чтения конфига из файла {_configPath}", e);
            }
            return true;
        }
    }
}

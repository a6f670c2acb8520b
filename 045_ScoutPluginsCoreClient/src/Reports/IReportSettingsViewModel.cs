using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using System;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Логика работы представления настроек отчета.
    /// </summary>
    public interface IReportSettingsViewModel
    {
        /// <summary> 
        /// Получает - валиден ли отчет
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Создаёт или возвращает сохраненный набор настроек отчета для формирования
        /// </summary>
        /// <returns> Набор настроек для формирования </returns>
        IReportSettings GetSettings();

        /// <summary>
        /// Передача настроек
        /// </summary>
        /// <param name="reportSettings">Настройки переданного отчета</param>
        void SetSettings(IReportSettings reportSettings);

        /// <summary>
        /// Валидация настроек
        /// </summary>
        /// <param name="reportRequest">Запрос</param>
        void ValidateSettings(ReportRequestInfo reportRequest);

        /// <summary>
        /// Валидный/не валидный отчет
        /// </summary>
        event EventHandler IsValidChanged;
    }
}

using System.Collections.Generic;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Описание типа отчета
    /// </summary>
    public interface IReportDescriptor
    {
        /// <summary>
        /// Получить описание отчета
        /// </summary>
        ReportDescription GetReportDescription();
        
        /// <summary>
        /// Признак доступности отчета для быстрого построения
        /// </summary>
        bool IsAvailalbleForQuickBuild();

        /// <summary>
        /// Признак доступности отчета для планирования
        /// </summary>
        bool IsAvailalbleForScheduling();

        /// <summary>
        /// Получить информацию об используемых отчетом объектах системы
        /// </summary>
        ReportTargetInfoCollection GetReportTargetInfo();

        /// <summary>
        /// Получить общее оболочку для настроек отчета
        /// </summary>
        /// <returns> Коллекцию пользовательских атрибутов отчета </returns>
        ReportSettingsTemplate GetReportDefaultTemplate();

        /// <summary>
        /// Получить список тиов источников данных, поддерживаемых отчетом
        /// в порядке убывания приоритета
        /// </summary>
        IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes();
    }
}

using System;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Plugins.Core.Reports;

namespace Scout.Explorer.Modules.Tracks.Controller.ReportsFromTracks
{
    /// <summary>
    /// Объект для хранения информации о типе отчетов в отчетах из треков. 
    /// В свойствах содержатся следующие данные:1) идентификатор типа отчетов;2) заголовок типа отчетов;
    /// 3) описание типа отчетов; 4) шаблон для бланков настроек, 5) Тип источника данных в отчете.
    /// </summary>
    public class TracksReportTypeInfo
    {
        /// <summary>
        /// Identifier of the report type.
        /// </summary>
        public Guid ReportTypeId { get; set; }
        public String Title { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Template used to build the settings forms for this report type.
        /// </summary>
        public ReportSettingsTemplateInfo ReportTemplateInfo { get; set; }
        /// <summary>
        /// Kind of data source the report reads from.
        /// </summary>
        public ClientReportDataSource ReportDataSourceType { get; set; }
    }
}

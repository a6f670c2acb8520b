namespace Scout.Explorer.Modules.OnlineData.TracksAndReports
{
    using System;

    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.Client.Reports.DataSources;
    using Scout.Plugins.Core.Reports;

    /// <summary>
    /// Represents quick report type information
    /// </summary>
    public class QuickReportTypeInfo
    {
        /// <summary>
        /// Report type identifier
        /// </summary>
        public Guid ReportTypeId { get; set; }

        /// <summary>
        /// Gets or sets report title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets report short description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets report template
        /// </summary>
        public ReportSettingsTemplateInfo ReportTemplateInfo { get; set; }

        /// <summary>
        /// Gets or sets report data source type
        /// </summary>
        public ClientReportDataSource ReportDataSourceType { get; set; }
    }
}

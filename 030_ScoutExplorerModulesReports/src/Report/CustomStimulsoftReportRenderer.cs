/*
 * Renders custom reports with Stimulsoft: it passes the template bytes and the report's statistics
 * data through the injected template builder, then renders the StiReport that comes back. Custom
 * report settings are passed to a template settings converter before the build.
 */
using System;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;
using Stimulsoft.Report;

namespace Scout.Explorer.Modules.Reports.Report
{
    public class CustomStimulsoftReportRenderer : StimulsoftReportRenderer
    {
        private readonly IReportTemplateBuilder _reportTemplateBuilder;

        public CustomStimulsoftReportRenderer(IReportTemplateBuilder reportTemplateBuilder)
        {
            // The builder is required, since CreateReport calls it without a null check.
            if (null == reportTemplateBuilder)
            {
                throw new ArgumentNullException("reportTemplateBuilder");
            }

            _reportTemplateBuilder = reportTemplateBuilder;
        }

        protected override StiReport CreateReport(byte[] template, IDataSourceReport dataSourceReport, IReportSettings reportSettings)
        {
            // The data source is reached through a null-conditional call and a soft cast, so
            // reportInfo is null when there is no data source report or when its DataSource is not
            // an IReportInfo.
            var reportInfo = (dataSourceReport?.DataSource) as IReportInfo;
            var customReportSettings = reportSettings as CustomReportSettings;
            if (customReportSettings != null)
            {
                // Runs only when the settings are CustomReportSettings; any other settings type
                // skips the converter.
                new CustomReportTemplateSettingsConverter().Convert(customReportSettings.Settings);
            }

            // The soft cast gives null when Build returns something other than a StiReport. In
            // that case nothing is rendered and null is returned to the caller.
            StiReport report = _reportTemplateBuilder
                .UseBody(template)
                .SetReportData(reportInfo.StatisticsData)
                .Build() as StiReport;
            report?.Render();
            return report;
        }
    }
}

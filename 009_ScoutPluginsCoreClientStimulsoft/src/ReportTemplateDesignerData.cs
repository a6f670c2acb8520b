/*
 * Carries the template, its request, the statistics bound as report data, and the save handlers
 * for one designer session.
 */
using System;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Templates;

namespace Scout.Plugins.Core.Client.Stimulsoft
{
    public class ReportTemplateDesignerData
    {
        public ReportTemplateDto ReportTemplate { get; set; }

        public ReportTemplateRequest ReportTemplateRequest { get; set; }

        public ICustomReportStatistics[] StatisticsData { get; set; }

        /// <summary>
        /// Both callbacks return whether the save was handled; false makes the service restore the
        /// template's previous body.
        /// </summary>
        public Func<ReportTemplateDto, bool> SaveAsCallback { get; set; }

        public Func<ReportTemplateDto, bool> SaveCallback { get; set; }
    }
}

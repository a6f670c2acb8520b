/*
 * Event data that pairs an array of report type view models with a ReportTemplatesSetting. Both
 * are given to the constructor and can be replaced by handlers.
 */
namespace Scout.Explorer.Modules.Reports.Controller
{
    using System;

    using Scout.Explorer.Modules.Reports.CoreReports;
    using Scout.Explorer.Modules.Reports.Templates;

    public class ReportTemplatesEventArgs : EventArgs
    {
        public ReportTemplatesEventArgs( ReportTypeViewModel[] reportTypeViewModels, ReportTemplatesSetting setting)
        {
            this.ReportTypeViewModels = reportTypeViewModels;
            this.ReportTemplatesSetting = setting;
        }

        public ReportTemplatesSetting ReportTemplatesSetting { get; set; }

        public ReportTypeViewModel[] ReportTypeViewModels { get; set; }
    }
}

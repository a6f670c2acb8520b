/*
 * Carries the new report list, as an array of report type view models, to handlers of an event.
 */
namespace Scout.Explorer.Modules.Reports.Controller
{
    using System;

    using Scout.Explorer.Modules.Reports.CoreReports;

    public class ReportListEventArgs : EventArgs 
    {
        public ReportListEventArgs(ReportTypeViewModel[] newReportViewModels)
        {
            this.NewReportViewModels = newReportViewModels;    
        }

        public ReportTypeViewModel[] NewReportViewModels { get; set; }
    }
}

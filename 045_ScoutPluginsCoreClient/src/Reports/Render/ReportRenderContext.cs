/*
 * Immutable holder for one report's request info, report data and title; the constructor sets each
 * once and checks none of them for null.
 */
namespace Scout.Plugins.Core.Client.Reports.Render
{
    public class ReportRenderContext
    {
        public ReportRequestInfo ReportRequest
        {
            get;
            private set;
        }
        public ReportData ReportData
        {
            get;
            private set;
        }
        public string Title
        {
            get;
            private set;
        }


        public ReportRenderContext(ReportRequestInfo reportRequest, ReportData reportData, string title)
        {
            this.ReportRequest = reportRequest;
            this.ReportData = reportData;
            this.Title = title;
        }
    }
}

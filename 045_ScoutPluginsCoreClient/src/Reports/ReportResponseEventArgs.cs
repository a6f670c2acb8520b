/*
 * Event payload for a started report, carrying the request, the start response and two display
 * flags.
 */
using System;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportResponseEventArgs : EventArgs
    {
        public ReportRequestInfo Request { get; private set; }
        public ReportResponse StartResponse { get; private set; }
        public bool OpenReportModuleOnReportStarted { get; private set; }
        public bool AutoDisplayOnReportfinished { get; private set; }

        /// <summary>
        /// The shorter constructor applies defaults: OpenReportModuleOnReportStarted is true and
        /// AutoDisplayOnReportfinished is false.
        /// </summary>
        public ReportResponseEventArgs(ReportRequestInfo request, ReportResponse startResponse)
        {
            Request = request;
            StartResponse = startResponse;
            OpenReportModuleOnReportStarted = true;
            AutoDisplayOnReportfinished = false;
        }

        /// <summary>
        /// Sets both flags explicitly; for example, passing false and true gives the reverse of the
        /// shorter constructor's defaults.
        /// </summary>
        public ReportResponseEventArgs(ReportRequestInfo request, ReportResponse startResponse, bool openReportModuleOnReportStarted, bool autoDisplayOnReportfinished)
        {
            Request = request;
            StartResponse = startResponse;
            OpenReportModuleOnReportStarted = openReportModuleOnReportStarted;
            AutoDisplayOnReportfinished = autoDisplayOnReportfinished;
        }
    }
}

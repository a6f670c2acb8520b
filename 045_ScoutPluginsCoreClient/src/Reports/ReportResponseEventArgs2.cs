/*
 * Same payload as ReportResponseEventArgs with an added timestamp, which is stored unchanged in
 * the Tiemstamp property.
 */
using System;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportResponseEventArgs2 : EventArgs
    {
        public DateTime Tiemstamp { get; private set; }
        public ReportRequestInfo Request { get; private set; }
        public ReportResponse StartResponse { get; private set; }
        public bool OpenReportModuleOnReportStarted { get; private set; }
        public bool AutoDisplayOnReportfinished { get; private set; }

        /// <summary>
        /// Applies the same defaults as the other class: OpenReportModuleOnReportStarted is true
        /// and AutoDisplayOnReportfinished is false.
        /// </summary>
        public ReportResponseEventArgs2(DateTime timestamp, ReportRequestInfo request, ReportResponse startResponse)
        {
            Tiemstamp = timestamp;
            Request = request;
            StartResponse = startResponse;
            OpenReportModuleOnReportStarted = true;
            AutoDisplayOnReportfinished = false;
        }

        /// <summary>
        /// Overrides both flags; the timestamp is still stored exactly as passed.
        /// </summary>
        public ReportResponseEventArgs2(DateTime timestamp, ReportRequestInfo request, ReportResponse startResponse, bool openReportModuleOnReportStarted, bool autoDisplayOnReportfinished)
        {
            Tiemstamp = timestamp;
            Request = request;
            StartResponse = startResponse;
            OpenReportModuleOnReportStarted = openReportModuleOnReportStarted;
            AutoDisplayOnReportfinished = autoDisplayOnReportfinished;
        }
    }
}

/*
 * Event payload pairing a report id with its originating request and ReportData; values are stored
 * as given, and nothing ties ReportId to Data.ReportId.
 */
using System;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportDataEventArgs : EventArgs
    {
        public Guid ReportId { get; private set; }

        public ReportRequestInfo Request { get; private set; }
        
        public ReportData Data { get; private set; }

        public ReportDataEventArgs(Guid reportId, ReportRequestInfo request, ReportData data)
        {
            ReportId = reportId;
            Request = request;
            Data = data;
        }
    }
}

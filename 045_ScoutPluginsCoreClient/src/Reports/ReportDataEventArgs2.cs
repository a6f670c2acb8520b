/*
 * Same payload as ReportDataEventArgs plus a timestamp. The constructor stores the DateTime
 * unchanged, so its Kind and clock source are whatever the raiser passed in.
 */
using System;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportDataEventArgs2 : EventArgs
    {
        public DateTime Timestamp { get; private set; }
        public Guid ReportId { get; private set; }

        public ReportRequestInfo Request { get; private set; }
        
        public ReportData Data { get; private set; }

        public ReportDataEventArgs2(DateTime timestamp, Guid reportId, ReportRequestInfo request, ReportData data)
        {
            Timestamp = timestamp;
            ReportId = reportId;
            Request = request;
            Data = data;
        }
    }
}

/*
 * Pairs a report id with its ReportRequest. Both values are set once in the constructor and are
 * not validated.
 */
using System;

namespace Scout.Plugins.Core.Reports.Contracts
{
    public class ReportHistoryInfoResponse
    {
        public Guid ReportId { get; }
        public ReportRequest Request { get; }

        public ReportHistoryInfoResponse(Guid reportId, ReportRequest request)
        {
            ReportId = reportId;
            Request = request;
        }
    }
}

/*
 * Immutable pair of a report id and a report type id, sent by CancelReport2 to "cancel2".
 */
using System;

namespace Scout.Plugins.Core.Reports
{
    public class ReportCancellationRequest2
    {
        public readonly Guid ReportId;
        public readonly Guid ReportTypeId;

        public ReportCancellationRequest2(Guid reportId, Guid reportTypeId)
        {
            ReportId = reportId;
            ReportTypeId = reportTypeId;
        }
    }
}

/*
 * Holds the id of a running report to cancel; HttpReportsRepository.CancelReport sends it with a
 * DELETE.
 */
using System;

namespace Scout.Plugins.Core.Reports
{
    public class ReportCancellationRequest
    {
        public Guid ReportId { get; private set; }

        public ReportCancellationRequest(Guid reportId)
        {
            ReportId = reportId;
        }
    }
}

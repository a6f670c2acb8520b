/*
 * Same status-transition payload as ReportStatusChangedEventArgs plus a timestamp; nothing checks
 * that the two statuses differ or that the timestamp is set.
 */
using System;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Client.Reports
{
    public sealed class ReportStatusChangedEventArgs2 : EventArgs
    {
        public DateTime Timestamp { get; private set; }
        public Guid ReportId { get; private set; }
        public ReportStatus OldStatus { get; private set; }
        public ReportStatus NewStatus { get; private set; }

        public ReportStatusChangedEventArgs2(DateTime timestamp, Guid reportId, ReportStatus oldStatus, ReportStatus newStatus)
        {
            Timestamp = timestamp;
            ReportId = reportId;
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }
    }
}

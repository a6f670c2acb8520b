/*
 * Event payload recording one report's status transition as its old and new ReportStatus values;
 * the constructor does not require the two to differ.
 */
using System;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Client.Reports
{
    public sealed class ReportStatusChangedEventArgs : EventArgs
    {
        public Guid ReportId { get; private set; }
        public ReportStatus OldStatus { get; private set; }
        public ReportStatus NewStatus { get; private set; }

        public ReportStatusChangedEventArgs(Guid reportId, ReportStatus oldStatus, ReportStatus newStatus)
        {
            ReportId = reportId;
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }
    }
}

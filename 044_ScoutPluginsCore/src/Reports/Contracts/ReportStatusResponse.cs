using System;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Статус построения отчёта.
    /// </summary>
    public class ReportStatusResponse
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ReportStatusResponse(Guid reportId, ReportStatus status)
        {
            // Only the id and status are kept. Statuses are sent as one byte each.
            ReportId = reportId;
            Status = status;
        }

        /// <summary>
        /// Номер построения отчёта.
        /// </summary>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Статус построения отчёта.
        /// </summary>
        public ReportStatus Status { get; private set; }
    }
}

using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Ответ со статусами построения отчётов.
    /// </summary>
    public class ReportStatusCollectionResponse
    {
        /// <summary>
        /// Статусы построения отчётов.
        /// </summary>
        public IReadOnlyCollection<ReportStatusResponse> Statuses { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ReportStatusCollectionResponse(IReadOnlyCollection<ReportStatusResponse> statuses)
        {
            // Statuses may be null; the writer then emits a null collection.
            Statuses = statuses;
        }
    }
}

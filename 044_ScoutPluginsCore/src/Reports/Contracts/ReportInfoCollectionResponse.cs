using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Ответ сервера с информацией о зарегистрированных типах отчётов.
    /// </summary>
    public sealed class ReportInfoCollectionResponse
    {
        /// <summary>
        /// Зарегистрированные типы отчётов.
        /// </summary>
        public readonly IReadOnlyList<ReportInfoDto> Reports;

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="reports">Зарегистрированные типы отчётов.</param>
        public ReportInfoCollectionResponse(IReadOnlyList<ReportInfoDto> reports)
        {
            // May be null; the writer then emits a null collection.
            Reports = reports;
        }
    }
}

using System;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Contracts
{
    /// <summary>
    /// Результат построения отчёта.
    /// </summary>
    public class ReportDataDto
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ReportDataDto(
            Guid reportId,
            Guid? reportTypeId,
            ReportStatus status,
            ReportErrorCode? errorCode,
            string errorText,
            ReportTargetErrorCollectionDto targetErrors,
            byte[] report)
        {
            // ReportTypeId and ErrorCode are nullable and are written with null markers. ErrorText
            // and Report are written as they are.
            ReportId = reportId;
            ReportTypeId = reportTypeId;
            Status = status;
            ErrorCode = errorCode;
            ErrorText = errorText;
            TargetErrors = targetErrors;
            // The report bytes are stored by reference, not copied.
            Report = report;
        }

        /// <summary>
        /// Номер построения отчёта.
        /// </summary>
        public Guid ReportId { get; private set; }

        /// <summary>
        /// Идентификатор типа построения.
        /// </summary>
        public Guid? ReportTypeId { get; private set; }

        /// <summary>
        /// Статус построения отчёта.
        /// </summary>
        public ReportStatus Status { get; private set; }

        /// <summary>
        /// Ошибка построения отчёта.
        /// </summary>
        public ReportErrorCode? ErrorCode { get; private set; }

        /// <summary>
        /// Текст ошибки построения отчёта.
        /// </summary>
        public string ErrorText { get; private set; }

        /// <summary>
        /// Ошибки обработки целей.
        /// </summary>
        public ReportTargetErrorCollectionDto TargetErrors { get; private set; }

        /// <summary>
        /// Построенный отчёт.
        /// </summary>
        public byte[] Report { get; private set; }
    }
}

/*
 * Immutable result of a report data request: a status plus either error details (a code, text and
 * per-target errors) or the built report together with its render response.
 */
using System;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDataResponse 
    {
        public ReportStatus Status { get; private set; }
        /// <summary>
        /// Nullable, so a null means no error code was supplied.
        /// </summary>
        public ReportErrorCode? ErrorCode { get; private set; }
        public string ErrorText { get; private set; }
        public ReportTargetErrorCollectionDto TargetErrors { get; private set; }

        public Guid ReportId { get; private set; }
        public Guid? ReportTypeId { get; private set; }
        public IReport Report { get; private set; }
        public ReportRenderResponse ReportRenderResponse { get; private set; }

        /// <summary>
        /// Only reportId and status are required; every optional argument left out stays null on
        /// the object, so callers must check before use.
        /// </summary>
        public ReportDataResponse(Guid reportId,ReportStatus status, Guid? reportTypeId=null,
            ReportErrorCode? errorCode = null, string errorText = null,
            ReportTargetErrorCollectionDto targetErrors=null, IReport report = null,
            ReportRenderResponse renderResponse = null)
        {
            ReportId = reportId;
            ReportTypeId = reportTypeId;
            Status = status;
            ErrorCode = errorCode;
            ErrorText = errorText;
            TargetErrors = targetErrors;
            Report = report;
            ReportRenderResponse = renderResponse;
        }
    }
}

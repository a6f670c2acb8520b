/*
 * Reports the outcome of a report request: the status, an optional report id, and an optional
 * error code and text. All values are set once in the constructor.
 */
namespace Scout.Plugins.Core.Reports
{
    public class ReportResponse
    {
        /// <summary>
        /// The error code and text default to null, so a success response needs only the id and
        /// status.
        /// </summary>
        public ReportResponse(System.Guid? reportId, ReportStatus status, ReportErrorCode? errorCode = null, string errorText = null)
        {
            ReportId = reportId;
            Status = status;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public ReportStatus Status { get; private set; }

        public ReportErrorCode? ErrorCode { get; private set; }

        public string ErrorText { get; private set; }

        public System.Guid? ReportId { get; private set; }
    }
}

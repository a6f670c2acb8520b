/*
 * Carries one report target's failure: its title, an error code and optional text. Title and text
 * can be set only through the constructor, while the code can still be changed afterwards.
 */
namespace Scout.Plugins.Core.Reports.CustomReports
{
    public class CustomReportTargetErrorInfo
    {
        #region Constructor

        public CustomReportTargetErrorInfo(
            string targetTitle,
            ReportTargetErrorCode erroCode,
            string errorText = null)
        {
            TargetTitle = targetTitle;
            ErrorCode = erroCode;
            ErrorText = errorText;
        }

        #endregion

        #region Public fields

        public string TargetTitle { get; private set; }

        public ReportTargetErrorCode ErrorCode { get; set; }

        public string ErrorText { get; private set; }

        #endregion
    }
}

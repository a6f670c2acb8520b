/*
 * Records an error for one target: its title, a ReportTargetErrorCode and optional text that
 * defaults to null. ReportTargetsWriter stores the code as a single byte.
 */
namespace Scout.Plugins.Core.Reports.Targets
{
    public class ReportTargetErrorInfo
    {
        public ReportTargetErrorInfo(string targetTitle, ReportTargetErrorCode erroCode, string errorText = null)
        {
            TargetTitle = targetTitle;
            ErrorCode = erroCode;
            ErrorText = errorText;
        }

        public string TargetTitle
        {
            get;
            private set;
        }

        public ReportTargetErrorCode ErrorCode
        {
            get;
            private set;
        }

        public string ErrorText
        {
            get;
            private set;
        }
    }
}

/*
 * Holds one target's error as title, code and optional text, set once in the constructor.
 * errorText defaults to null when omitted. It carries no serialization attributes.
 */
namespace Scout.Plugins.Core.Reports.Targets
{
    public class ReportTargetErrorDto
    {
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

        public ReportTargetErrorDto(string targetTitle, ReportTargetErrorCode erroCode, string errorText = null)
        {
            TargetTitle = targetTitle;
            ErrorCode = erroCode;
            ErrorText = errorText;
        }
    }
}

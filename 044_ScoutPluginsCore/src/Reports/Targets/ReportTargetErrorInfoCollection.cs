/*
 * Holds a read-only list of target errors. The IReadOnlyList constructor stores the list as given.
 */
namespace Scout.Plugins.Core.Reports.Targets
{
    public class ReportTargetErrorInfoCollection
    {
        public ReportTargetErrorInfoCollection(System.Collections.Generic.IReadOnlyList<ReportTargetErrorInfo> targetErrors)
        {
            TargetErrors = targetErrors;
        }

        public ReportTargetErrorInfoCollection(ReportTargetErrorInfo[] targetErrors)
        {
            // The array overload wraps the array in a ReadOnlyList before storing it.
            TargetErrors = new System.Collections.ObjectModel.ReadOnlyList<ReportTargetErrorInfo>(targetErrors);
        }

        public System.Collections.Generic.IReadOnlyList<ReportTargetErrorInfo> TargetErrors
        {
            get;
            private set;
        } 
    }
}

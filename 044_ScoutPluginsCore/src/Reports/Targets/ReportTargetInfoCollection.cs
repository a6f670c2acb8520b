/*
 * Stores the target infos passed to the params constructor as given. Calling it with no arguments
 * yields an empty array.
 */
namespace Scout.Plugins.Core.Reports.Targets
{
    public class ReportTargetInfoCollection
    {
        public ReportTargetInfoCollection(params ReportTargetInfo[] targets)
        {
            Targets = targets;
        }

        public ReportTargetInfo[] Targets
        {
            get;
            private set;
        }
    }
}

/*
 * Pairs a report target description with the integer ids of the targets chosen for it; both are
 * stored exactly as passed.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Targets
{
    public class ReportTargetCollectionDto
    {
        public ReportTargetInfoDto ReportTargetInfo { get; private set; }
        public IReadOnlyList<int> TargetIds { get; private set; }

        public ReportTargetCollectionDto(ReportTargetInfoDto reportTargetInfo, IReadOnlyList<int> targetIds)
        {
            ReportTargetInfo = reportTargetInfo;
            this.TargetIds = targetIds;
        }
    }
}

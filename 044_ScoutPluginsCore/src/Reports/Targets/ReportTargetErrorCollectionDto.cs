/*
 * Wraps the per-target errors of a report, carried by ReportDataResponse.TargetErrors; the list is
 * stored as passed.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Targets
{
    public class ReportTargetErrorCollectionDto
    {
        public IReadOnlyList<ReportTargetErrorDto> TargetErrors { get; private set; }
        public ReportTargetErrorCollectionDto(IReadOnlyList<ReportTargetErrorDto> targetErrors)
        {
            TargetErrors = targetErrors;
        }
    }
}

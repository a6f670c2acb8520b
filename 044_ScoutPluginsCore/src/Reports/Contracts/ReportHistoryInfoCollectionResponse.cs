/*
 * Wraps a read-only collection of report history entries. The constructor stores the given
 * collection as is, with no copy and no null check.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Contracts
{
    public class ReportHistoryInfoCollectionResponse
    {
        public IReadOnlyCollection<ReportHistoryInfoResponse> RequestInfos { get; }

        public ReportHistoryInfoCollectionResponse(IReadOnlyCollection<ReportHistoryInfoResponse> requestInfos)
        {
            RequestInfos = requestInfos;
        }
    }
}

/*
 * Reply to a statistics request, holding an optional session id, a status, an optional error code
 * and text, and per-statistic build info.
 */
using System;

namespace Scout.Plugins.Core.Statistics
{
    public class StatisticsResponse
    {
        public Guid? SessionId { get; set; }

        public StatisticsResponseStatus Status { get; set; }

        public StatisticsErrorCode? ErrorCode { get; set; }

        public string ErrorText { get; set; }

        public StatisticsBuildInfo[] Statistics { get; set; }
    }
}

/*
 * Result for one statistic inside a chunk: its id, its type id, the decoded or raw payload, and an
 * optional error code and text.
 */
using System;

namespace Scout.Plugins.Core.Statistics
{
    public class StatisticsResult
    {
        public Guid StatisticsId { get; set; }

        public Guid StatisticsTypeId { get; set; }

        public IStatistics Statistics { get; set; }

        public StatisticsChunkErrorCode? ErrorCode { get; set; }

        public string ErrorText { get; set; }

        public StatisticsResult()
        {
        }

        /// <summary>
        /// This constructor leaves ErrorCode null and ErrorText unset, so results built with it
        /// carry no error.
        /// </summary>
        public StatisticsResult(Guid statisticsId, Guid statisticsTypeId, IStatistics statistics)
            : this()
        {
            StatisticsId = statisticsId;
            StatisticsTypeId = statisticsTypeId;
            Statistics = statistics;
        }
    }
}

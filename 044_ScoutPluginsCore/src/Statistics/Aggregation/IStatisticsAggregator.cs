/*
 * Combines a list of statistics chunks into a single IStatistics result.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Statistics.Aggregation
{
    public interface IStatisticsAggregator
    {
        IStatistics Aggregate(IList<IStatistics> statisticsChunks);
    }
}

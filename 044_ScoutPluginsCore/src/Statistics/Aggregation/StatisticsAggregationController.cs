using System;
using System.Collections.Concurrent;

namespace Scout.Plugins.Core.Statistics.Aggregation
{
    /// <summary>
    /// Process-wide registry of the aggregator that merges the chunks of each statistics type.
    /// </summary>
    public class StatisticsAggregationController
    {
        private static readonly Lazy<StatisticsAggregationController> InstanceFactory =
            new Lazy<StatisticsAggregationController>(() => new StatisticsAggregationController());

        private readonly ConcurrentDictionary<Guid, IStatisticsAggregator> _aggregators =
            new ConcurrentDictionary<Guid, IStatisticsAggregator>();

        private StatisticsAggregationController()
        {
        }

        public static StatisticsAggregationController Instance => InstanceFactory.Value;

        /// <summary>
        /// The first registration for a type id wins, as with the statistics serializers.
        /// </summary>
        public bool RegisterAggregator(Guid statisticsTypeId, IStatisticsAggregator aggregator)
        {
            return aggregator != null && _aggregators.TryAdd(statisticsTypeId, aggregator);
        }

        /// <summary>
        /// A type without an aggregator is ignored, as with the statistics serializers.
        /// </summary>
        public void UnregisterAggregator(Guid statisticsTypeId)
        {
            IStatisticsAggregator aggregator;
            _aggregators.TryRemove(statisticsTypeId, out aggregator);
        }

        /// <summary>
        /// Null for a type without an aggregator.
        /// </summary>
        public IStatisticsAggregator GetAggregator(Guid statisticsTypeId)
        {
            IStatisticsAggregator aggregator;
            return _aggregators.TryGetValue(statisticsTypeId, out aggregator) ? aggregator : null;
        }
    }
}

/*
 * Pairs a statistic type identifier with the statistic computed for that type.
 */
using System;

namespace Scout.Plugins.Core.Statistics
{
	public class AggregatedStatistic
	{
		public Guid StatisticTypeId { get; set; }
		public IStatistics Statistic { get; set; }
	}
}

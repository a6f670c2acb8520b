/*
 * Wraps one unit's statistic data so it can travel as IStatistics.
 */
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Fds
{
	public class FdsStatistics:IStatistics
	{
        public FdsUnitStatisticData UnitData { get; set; }
	}
}

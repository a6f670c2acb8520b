/*
 * Pairs one unit's statistics for a day with the time range it covers.
 */
using Scout.Infrastructure;

namespace Scout.Plugins.Core.CoreStatistics.Fds
{
    public class FdsPeriodDayDataPair
    {
        public FdsStatistics UnitDayStatistic { get; set; }
        public DateTimeRange Period { get; set; }
    }
}

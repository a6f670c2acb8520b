/*
 * Holds one day's statistics as a period, one entry per unit and a day summary. The constructor
 * starts the unit list empty, so callers can add to it without a null check.
 */
using System.Collections.Generic;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.CoreStatistics.Fds
{
    public class FdsDayGrouppedStatisticsData
    {
        public FdsDayGrouppedStatisticsData()
        {
            UnitStatisticDatas = new List<FdsUnitStatisticData>();
        }

        public DateTimeRange Period { get; set; }
        public List<FdsUnitStatisticData> UnitStatisticDatas { get; set; }
        public FdsUnitStatisticData DaySummoryStatisticData { get; set; }
    }
}

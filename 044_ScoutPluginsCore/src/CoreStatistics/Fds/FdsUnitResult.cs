/*
 * Holds one unit's report outcome: its id and title, an optional error code and text, the merged
 * statistics, and a list of per-day pairs.
 */
namespace Scout.Plugins.Core.CoreStatistics.Fds
{
    using System.Collections.Generic;
    
    using Scout.Plugins.Core.Reports.Targets;

    public class FdsUnitResult
    {
        public int UnitId { get; set; }

        public string UnitTitle { get; set; }

        public ReportTargetErrorCode? ErrorCode { get; set; }

        public string ErrorText { get; set; }

        public FdsUnitStatisticData AggregatedUnitData { get; set; }
        
        public List<FdsPeriodDayDataPair> PeriodDaysStatisticPairs { get; set; }
        
    }
}

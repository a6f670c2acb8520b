/*
 * One day's slice of the report: its time bounds, a day label, a weekend flag and per-unit
 * results, which start as an empty array.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Rmps
{
    public class RmpsReportDay
    {
        public RmpsReportDay()
        {
            Results = new RmpsReportUnit[0];
        }

        public DateTime BeginDateTimeValue { get; set; }

        public DateTime EndDateTimeValue { get; set; }

        public string Day { get; set; }

        public RmpsReportUnit[] Results { get; set; }

        public bool IsWeekEnd { get; set; }
    }
}

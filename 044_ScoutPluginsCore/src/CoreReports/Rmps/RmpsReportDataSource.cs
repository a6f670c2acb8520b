/*
 * Carries a built report: header, column set, per-day results and per-unit summaries, plus shift
 * bounds as display strings. The constructor gives both arrays empty values, while Header and
 * ReportColumns start null.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmps
{
    public class RmpsReportDataSource : IReportDataSource
    {
        public RmpsReportDataSource()
        {
            DayReports = new RmpsReportDay[0];
            ReportSummaries = new RmpsReportUnit[0];
        }
        
        public ScoutReportHeader Header { get; set; }

        public ReportColumnCollection ReportColumns { get; set; }

        public RmpsReportDay[] DayReports { get; set; }

        public RmpsReportUnit[] ReportSummaries { get; set; }

        public string ShiftBeginTime { get; set; }

        public string ShiftEndTime { get; set; }

        public bool IsShiftsConsidered { get; set; }
    }
}

/*
 * Carries the built report's columns, per-unit parts, header and titles. NeedShowGraph and
 * SensorColumnName share their names with properties of RmwfReportSettings.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public class RmwfReportDataSource : IReportDataSource
    {
        public ReportColumnCollection ReportColumns { get; set; }
        public RmwfReportUnit[] UnitReports { get; set; }
        public ScoutReportHeader Header { get; set; }
        public RmwfReportTitles Titles { get; set; }

        public bool NeedShowGraph { get; set; }
        public string SensorColumnName { get; set; }
    }
}

/*
 * Groups the column set, the per-unit report data, a header and the caption strings into one data
 * source; every property is settable and unchecked.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmp
{
    using Scout.Plugins.Core.Reports.DataSourceReports;

    public class RmpReportDataSource : IReportDataSource
    {
        public ReportColumnCollection ReportColumns { get; set; }

        public RmpReportUnit[] UnitReports { get; set; }

        public ScoutReportHeader Header { get; set; }

        public RmpReportTitles Titles { get; set; }
    }
}

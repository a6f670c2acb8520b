/*
 * Carries an RFF report's column set, per-unit rows and summary rows. The constructor leaves
 * Header unset, so callers that need a header assign it separately.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rff
{
    public class RffReportDataSource : IReportDataSource
    {
        public RffReportDataSource(ReportColumnCollection reportColumns, RffReportUnit[] unitReports, RffReportUnitSummary[] reportSummary)
        {
            ReportColumns = reportColumns;
            UnitReports = unitReports;
            ReportSummary = reportSummary;
        }

        public RffReportDataSource()
        {
        }

        public ScoutReportHeader Header { get; set; }
        public ReportColumnCollection ReportColumns { get; set; }
        public RffReportUnit[] UnitReports { get; set; }
        public RffReportUnitSummary[] ReportSummary { get; set; }
    }
}

/*
 * Holds the header, columns, display flags, per-unit reports and zone-grouped report for
 * rendering. RgvReportWriter and RgvReportReader store these members positionally, so a new member
 * must be added to both or it is lost on a round trip.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rgv
{
    public class RgvReportDataSource : IReportDataSource
    {
        public ScoutReportHeader Header { get; set; }
        public ReportColumnCollection ReportColumns { get; set; }
        public bool ShowNotVisitedZoneList { get; set; }
        public bool ShowSummaryOnly { get; set; }
        public RgvReportGeozones ZonesReport { get; set; }
        public bool IsZonesGroupedReportVisible { get; set; }
        public RgvReportUnit[] UnitReports { get; set; }
        public bool IsUnitsGroupedReportVisible { get; set; }
    }
}

/*
 * One unit's report: its name and string id, an overall summary, chart images and per-day reports.
 */
namespace Scout.Plugins.Core.CoreReports.Rff
{
	public class RffReportUnit
	{
		public string Unit { get; set; }
		public string UnitId { get; set; }
		public RffReportUnitDay[] UnitDailyReports { get; set; }
		public RffReportUnitDaySummary UnitSummary { get; set; }
		public RffReportImage[] UnitCharts { get; set; } 
	}
}

/*
 * Carries the contents of a Raps report: header, column set, one RapsReportUnit row per entry, and
 * the shift times kept as strings.
 */
namespace Scout.Plugins.Core.CoreReports.Raps
{
	using Scout.Plugins.Core.Reports.DataSourceReports;
	using Scout.Plugins.Core.Reports.Settings;

	public class RapsReportDataSource : IReportDataSource
	{
		public RapsReportDataSource(ScoutReportHeader header, ReportColumnCollection reportColumns, RapsReportUnit[] unitsReports)
		{
			this.Header = header;
			this.ReportColumns = reportColumns;
			this.UnitsReports = unitsReports;
		}

		public ScoutReportHeader Header { get; set; }

		public ReportColumnCollection ReportColumns { get; set; }

		/// <summary>
		/// The constructor does not set the shift strings; RapsReportReader assigns both after
		/// construction.
		/// </summary>
		public string BeginShiftTime { get; set; }
		
		public string EndShiftTime { get; set; }

		public RapsReportUnit[] UnitsReports { get; set; }
	}
}

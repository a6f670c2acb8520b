namespace Scout.Plugins.Core.CoreReports.Rapu
{
	using Infrastructure;
	using Reports.DataSourceReports;
	using Reports.Settings;

	/// <summary>
	/// The fleet analysis report data source.
	/// </summary>
	public class RapuReportDataSource : IReportDataSource
	{
		/// <summary>
		/// Creates a new instance of the <see cref="RapuReportDataSource"/> class.
		/// </summary>
		public RapuReportDataSource(ScoutReportHeader header, ReportColumnCollection reportColumns,
		                                    RapuReportUnit[] unitsReports)
		{
			// The values are kept as passed in, with no null checks and no copying of the array.
			this.Header = header;
			this.ReportColumns = reportColumns;
			this.UnitsReports = unitsReports;
		}

		/// <summary>
		/// Setters are public, so callers can swap header, columns or unit rows after construction.
		/// </summary>
		public ScoutReportHeader Header { get; set; }

		public ReportColumnCollection ReportColumns { get; set; }

		public RapuReportUnit[] UnitsReports { get; set; }

	}
}

/*
 * Bundles what an FDS report carries once built: the column set, a header, per-unit rows with a
 * summary, per-day blocks and caption texts.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsReportDataSource : IReportDataSource
	{
		public ReportColumnCollection ReportColumns { get; set; }
		public ScoutReportHeader Header { get; set; }
		public FdsUnitsData UnitsData { get; set; }
		public FdsDayData[] DaysDatas { get; set; }
		public FdsReportTitles Titles { get; set; }
	}
}

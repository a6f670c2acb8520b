/*
 * Data container for the road-payment report: a header, its columns, rows grouped by road, by unit
 * and by scope, and one separate scope-shaped total row.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Prr
{
	public class PrrReportDataSource : IReportDataSource
	{
		#region Implementation of IReportDataSource

		public ScoutReportHeader Header { get; set; }

		public ReportColumnCollection ReportColumns { get; set; }

		public ReportDataByRoad[] ReportDataByRoad { get; set; }

		public ReportDataByUnit[] ReportDataByUnit { get; set; }

		public ReportDataByScope[] ReportDataByScope { get; set; }

		public ReportDataByScope TotalReportDataByScope { get; set; }
		
		#endregion
	}
}

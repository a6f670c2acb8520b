/*
 * Pairs a typed FDS data source with an interaction data source, and exposes the typed source
 * through IDataSourceReport.
 */
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsGroupReport : IDataSourceReport
	{
		public FdsReportDataSource DataSource { get; set; }
		public FdsReportInteractionDataSource InteractionDataSource { get; set; }
		IReportDataSource IDataSourceReport.DataSource
		{
			get { return DataSource; }
			// The as cast stores null when given a data source of any other type.
			set { DataSource = value as FdsReportDataSource; }
		}
	}
}

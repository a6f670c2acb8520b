/*
 * Holds a RapsReportDataSource and exposes it through IDataSourceReport via an explicit property
 * backed by the typed one.
 */
namespace Scout.Plugins.Core.CoreReports.Raps
{
	using Scout.Plugins.Core.Reports;
	using Scout.Plugins.Core.Reports.DataSourceReports;

	public class RapsReport : IDataSourceReport
	{
		public RapsReport(RapsReportDataSource autoparkReportDataSource)
		{
			this.DataSource = autoparkReportDataSource;
		}

		public RapsReport()
		{
		}

		public RapsReportDataSource DataSource { get; set; }

		IReportDataSource IDataSourceReport.DataSource
		{
			get { return this.DataSource; }
			// The `as` cast means a data source of any other type is stored as null.
			set { this.DataSource = value as RapsReportDataSource; }
		}
	}
}

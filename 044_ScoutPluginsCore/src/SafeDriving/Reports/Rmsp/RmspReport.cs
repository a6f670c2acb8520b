/*
 * Report object that holds an RmspReportDataSource and also exposes it through the general
 * IDataSourceReport interface.
 */
namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
	#region

	using Scout.Plugins.Core.Reports;
	using Scout.Plugins.Core.Reports.DataSourceReports;

	#endregion

	public class RmspReport : IDataSourceReport, IReport
	{
		public RmspReport(RmspReportDataSource reportDataSource)
		{
			DataSource = reportDataSource;
		}

		public RmspReport()
		{
		}

		public RmspReportDataSource DataSource { get; set; }

		#region Implementation of IDataSourceReport

		IReportDataSource IDataSourceReport.DataSource
		{
			get => DataSource;

			// If the interface is given any other IReportDataSource type, the as cast fails and
			// DataSource becomes null.
			set => DataSource = value as RmspReportDataSource;
		}

		#endregion
	}
}

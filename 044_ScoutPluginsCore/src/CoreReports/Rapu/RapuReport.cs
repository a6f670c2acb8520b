namespace Scout.Plugins.Core.CoreReports.Rapu
{
	using Infrastructure.Geo;
	using Infrastructure.Serialization;
	using Reports.DataSourceReports;
	using Reports.Serialization;
	using Reports.Settings;

	/// <summary>
	/// Представляет отчет типа RapuReport.
	/// </summary>
	public class RapuReport : IDataSourceReport
	{
		/// <summary>
		/// Создает новый экземпляр класса <see cref="RapuReport"/>.
		/// </summary>
		public RapuReport(RapuReportDataSource autoparkReportDataSource)
		{
			DataSource = autoparkReportDataSource;
		}

		/// <summary>
		/// The parameterless constructor leaves DataSource null until it is set.
		/// </summary>
		public RapuReport()
		{
		}

		public RapuReportDataSource DataSource { get; set; }

		IReportDataSource IDataSourceReport.DataSource
		{
			get { return DataSource; }
			// A data source of another type is stored as null here instead of causing an error.
			set { DataSource = value as RapuReportDataSource; }
		}
	}
}

using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd
{
    /// <summary>
    /// Class <c>RmsdReport</c> defines report data generated report
    /// </summary>
    public class RmsdReport: IDataSourceReport
    {
	    /// <summary>
	    /// Builds a report around an existing data source; TargetReports stays null until set.
	    /// </summary>
	    public RmsdReport(RmsdReportDataSource reportDataSource)
	    {
		    DataSource = reportDataSource;
	    }

	    /// <summary>
	    /// Parameterless constructor for code that creates the report first and sets DataSource
	    /// later.
	    /// </summary>
	    public RmsdReport()
		{
	    }

	    #region Properties
		/// <summary>
		/// Gets or sets main report data.
		/// </summary>
		public RmsdReportDataSource DataSource { get; set; }

		/// <summary>
		/// Detalization report data for each target.
		/// </summary>
		public RmsdTargetInfo[] TargetReports { get; set; }
	    #endregion

	    #region Implementation of IDataSourceReport

	    /// <summary>
	    /// Setting a data source of any other type stores null, not an error.
	    /// </summary>
	    IReportDataSource IDataSourceReport.DataSource
	    {
		    get { return DataSource; }
		    set { DataSource = value as RmsdReportDataSource; }
	    }

	    #endregion
    }
}

/*
 * Holds the typed data source of the individual report and exposes it to generic report code
 * through IDataSourceReport.
 */
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
  /// <summary>
  /// Individual Report
  /// </summary>
  public class RsIndividualReport : IDataSourceReport
  {
    #region Properties

    /// <summary>
    /// DataSource
    /// </summary>
    public RsIndividualReportDataSource DataSource { get; set; }

    IReportDataSource IDataSourceReport.DataSource
    {
      get { return DataSource; }
      // A data source of any other type is stored as null, because the as cast fails.
      set { DataSource = value as RsIndividualReportDataSource; }
    }

    #endregion
  }
}

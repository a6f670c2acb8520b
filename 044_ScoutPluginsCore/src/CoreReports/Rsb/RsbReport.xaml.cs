/*
 * Wraps an RsbReportDataSource as a report. The explicit interface setter stores null when handed
 * any other IReportDataSource type.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Rsb
{
  public class RsbReport : IDataSourceReport, IReport
  {
    #region Constructors

    public RsbReport()
    {
    }

    public RsbReport(RsbReportDataSource reportDataSource)
    {
      DataSource = reportDataSource;
    }
    
    #endregion

    #region Properties

    public RsbReportDataSource DataSource { get; set; }

    IReportDataSource IDataSourceReport.DataSource
    {
      get { return DataSource; }
      set { DataSource = value as RsbReportDataSource; }
    }

    #endregion
  }
}

/*
 * Wraps an RmwfReportDataSource as an IDataSourceReport; the parameterless constructor leaves
 * DataSource null.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public class RmwfReport : IDataSourceReport
    {
        public RmwfReport()
        {
        }

        public RmwfReport(RmwfReportDataSource dataDataSource)
        {
            DataSource = dataDataSource;
        }

        public RmwfReportDataSource DataSource { get; set; }

        #region Implementation IDataSourceReport
        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            // Assigning a data source of any other type through the interface sets DataSource to
            // null instead of throwing.
            set { DataSource = value as RmwfReportDataSource; }
        }
        #endregion
    }
}

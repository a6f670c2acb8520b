/*
 * Wraps an RmpsReportDataSource for IDataSourceReport; assigning through the interface uses as, so
 * a data source of any other type leaves DataSource null.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Rmps
{
    public class RmpsReport: IDataSourceReport
    {
        public RmpsReport()
        {
        }

        public RmpsReport(RmpsReportDataSource source)
        {
            DataSource = source;
        }
        
        public RmpsReportDataSource DataSource { get; set; }

        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            set { DataSource = value as RmpsReportDataSource; }
        }
    }
}

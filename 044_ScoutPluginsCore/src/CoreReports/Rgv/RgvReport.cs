/*
 * Pairs the report with an RgvReportDataSource for IDataSourceReport; the interface setter casts
 * with as, so a data source of another type is stored as null instead of throwing.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Rgv
{
    public class RgvReport: IDataSourceReport
    {
        public RgvReport()
        {
        }

        public RgvReport(RgvReportDataSource dataSource)
        {
            DataSource = dataSource;
        }

        public RgvReportDataSource DataSource { get; set; }

        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            set { DataSource = value as RgvReportDataSource; }
        }
    }
}

/*
 * Wraps an Rdm data source as a report, exposing it both as the typed RdmReportDataSource and
 * through the IDataSourceReport interface.
 */
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.CoreReports.Rdm
{
    public class RdmReport : IDataSourceReport, IReport
    {
        public RdmReport()
        {
        }

        public RdmReport(RdmReportDataSource dataDataSource)
        {
            DataSource = dataDataSource;
        }

        public RdmReportDataSource DataSource { get; set; }

        IReportDataSource IDataSourceReport.DataSource
        {
            get { return DataSource; }
            // A data source that is not an RdmReportDataSource is stored as null here.
            set { DataSource = value as RdmReportDataSource; }
        }
    }
}

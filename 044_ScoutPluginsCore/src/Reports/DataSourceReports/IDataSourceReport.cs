/*
 * Adds a settable report data source to a report.
 */
namespace Scout.Plugins.Core.Reports.DataSourceReports
{
    public interface IDataSourceReport : IReport
    {
        IReportDataSource DataSource { get; set; }
    }
}

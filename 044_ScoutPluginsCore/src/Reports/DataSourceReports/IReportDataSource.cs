namespace Scout.Plugins.Core.Reports.DataSourceReports
{
    /// <summary>
    /// The rows of a data source report, as its renderer reads them.
    /// </summary>
    public interface IReportDataSource
    {
    }
}

/*
 * Declares the statistics-fetching contract: asynchronously turn a custom report statistic request
 * into an array of statistics, with support for cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Scout.Plugins.Core.Reports.CustomReports.Statistics;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.Stimulsoft.Services
{
    public interface ICustomReportStatisticsService
    {
        Task<ICustomReportStatistics[]> GetStatisticsDataAsync(CustomReportStatisticRequestEx reportServiceRequest, CancellationToken cancellationToken);
    }
}

/*
 * A repository contract for chart statistics: StartStatistics and GetStatistics each exchange a
 * typed request for a typed response.
 */
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ChartStatistics;

namespace Scout.Plugins.Core.Client.ChartStatistics
{
    public interface IChartStatisticsClientRepository : IRepository
    {
        StartChartStatisticsResponse StartStatistics(StartChartStatisticsRequest request);
        GetChartStatisticsResponse GetStatistics(GetChartStatisticsRequest request);
    }
}

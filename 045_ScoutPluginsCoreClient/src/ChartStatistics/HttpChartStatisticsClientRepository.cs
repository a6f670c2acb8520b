/*
 * An HTTP repository for chart statistics. The constructor binds a proxy to the chart statistics
 * service. It then registers one shared ChartStatisticsReader and ChartStatisticsWriter pair as
 * custom serialization for all four request and response types, before any call can be made.
 * StartStatistics posts its request to the start method and GetStatistics posts to the get method.
 * Each call blocks until the proxy returns the typed response.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.ChartStatistics;
using Scout.Plugins.Core.ChartStatistics.Serialization;

namespace Scout.Plugins.Core.Client.ChartStatistics
{
    public sealed class HttpChartStatisticsClientRepository : IChartStatisticsClientRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpChartStatisticsClientRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ChartStatisticsBase), false);

            var reader = new ChartStatisticsReader();
            var writer = new ChartStatisticsWriter();

            _proxy.RegisterCustomSerialization<StartChartStatisticsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<StartChartStatisticsResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<GetChartStatisticsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<GetChartStatisticsResponse>(writer, reader);
        }

        public StartChartStatisticsResponse StartStatistics(StartChartStatisticsRequest request)
        {
            var uriPath = ScoutHttpUriHelper.CreateReadOnlyMethodUri("/start");
            return _proxy.Post<StartChartStatisticsRequest, StartChartStatisticsResponse>(request, uriPath);
        }

        public GetChartStatisticsResponse GetStatistics(GetChartStatisticsRequest request)
        {
            var uriPath = ScoutHttpUriHelper.CreateReadOnlyMethodUri("/get");
            return _proxy.Post<GetChartStatisticsRequest, GetChartStatisticsResponse>(request, uriPath);
        }
    }
}

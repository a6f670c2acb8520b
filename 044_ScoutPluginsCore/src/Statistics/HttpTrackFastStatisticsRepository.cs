/*
 * Synchronous statistics client for ITrackFastStatisticsRepository, built on ScoutHttpProxy and
 * rooted at the TrackFast statistics base service URI for the given connection. The constructor
 * registers one StatisticsWriter/StatisticsReader pair for each exchanged type, including
 * StatisticsChunkResponse. Starting uses PUT and cancelling uses DELETE, both on the root method
 * URI. Aggregated results come from a POST to /aggregated. No client id is added to any address.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.Statistics
{
	public class HttpTrackFastStatisticsRepository : ITrackFastStatisticsRepository
	{
		private readonly ScoutHttpProxy _proxy;

		public HttpTrackFastStatisticsRepository(ScoutHttpConnection connection)
		{
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.TrackFastStatisticsBase));

			var writer = new StatisticsWriter();
			var reader = new StatisticsReader();

			// The request and response types of every Put, Post and Delete call below must be
			// registered here.
			_proxy.RegisterCustomSerialization<StatisticsRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsChunkRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsChunkResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsCancellationRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<AggregatedStatisticsResponse>(writer, reader);
		}

		public void CancelStatistics(StatisticsCancellationRequest cancellationRequest)
		{
			_proxy.Delete(cancellationRequest, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
		}

		public AggregatedStatisticsResponse GetAggregatedStatistics(StatisticsChunkRequest request)
		{
			return _proxy.Post<StatisticsChunkRequest, AggregatedStatisticsResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/aggregated"));
		}

		public StatisticsResponse StartStatistics(StatisticsRequest request)
		{
			return _proxy.Put<StatisticsRequest, StatisticsResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
		}
	}
}

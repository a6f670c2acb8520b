/*
 * Asynchronous client for a statistics HTTP service reached through PlatformHttpProxy. Every call
 * adds the client id to its query string. The constructor registers one shared
 * StatisticsWriter/StatisticsReader pair for each request and response type that the methods send
 * or receive. Starting a calculation uses PUT. Chunk and aggregated reads use POST, with
 * aggregated reads going to an /aggregated path. Cancellation uses DELETE.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Net.PlatformHttp;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.Statistics
{
	public class HttpCoreStatisticsRepository
	{
		private readonly PlatformHttpProxy _proxy;
		private readonly Guid _clientId;

		public HttpCoreStatisticsRepository(string url, Guid clientId)
		{
			var client = new PlatformHttpClient();
			_proxy = new PlatformHttpProxy(url, client);
			_clientId = clientId;

			var writer = new StatisticsWriter();
			var reader = new StatisticsReader();
			
			// Every type passed to PutAsync, PostAsync or DeleteAsync below appears here. A new
			// request or response type would need its own registration.
			_proxy.RegisterCustomSerialization<StatisticsRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsChunkRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsChunk[]>(writer, reader);
			_proxy.RegisterCustomSerialization<AggregatedStatisticsResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<StatisticsCancellationRequest>(writer, reader);
		}

		public async Task<StatisticsResponse> StartStatisticsAsync(StatisticsRequest request)
		{
			// The relative address is "?clientId=" followed by the Guid in its default hyphenated
			// form.
			return await _proxy.PutAsync<StatisticsRequest, StatisticsResponse>(request, 
				string.Format("?clientId={0}", _clientId));		
		}

		public async Task<StatisticsChunk[]> GetStatisticsChunksAsync(StatisticsChunkRequest request)
		{
			return await _proxy.PostAsync<StatisticsChunkRequest, StatisticsChunk[]>(request,
				string.Format("?clientId={0}", _clientId));
		}

		public async Task<AggregatedStatisticsResponse> GetAggregatedStatisticsAsync(StatisticsChunkRequest request)
		{
			return await _proxy.PostAsync<StatisticsChunkRequest, AggregatedStatisticsResponse>(request,
				string.Format("/aggregated?clientId={0}", _clientId));
		}

		public async Task<Task> CancelStatisticsAsync(StatisticsCancellationRequest cancellationRequest)
		{
			return await _proxy.DeleteAsync<StatisticsCancellationRequest, Task>(cancellationRequest,
				string.Format("?clientId={0}", _clientId));
		}
	}
}

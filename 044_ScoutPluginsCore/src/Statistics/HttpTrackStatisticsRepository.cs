/*
 * Implements the track statistics repository over HTTP with the same message types as the general
 * statistics repository, addressed to the track statistics service base URI. Each method sends its
 * request through one shared proxy and returns the decoded reply. The constructor registers one
 * writer and one reader for every request and response type, so the proxy can encode and decode
 * them. The operation is chosen by HTTP verb on a single path: PUT starts a build, DELETE cancels
 * it and POST fetches a chunk.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Прокси объекта взаимодействия с XD.
    /// Использует HTTP для взаимодействия с удаленным объектом.
    /// </summary>
    public class HttpTrackStatisticsRepository : ITrackStatisticsRepository
    {
        #region Private fields

        /// <summary>
        /// Прокси, через который реализуется взаимодействие с удаленным приложением.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        #endregion

        #region Class initialization

        /// <summary>
        /// Инициализация экземпляра класса.
        /// </summary>
        /// <param name="connection">Параметры подключения.</param>
        public HttpTrackStatisticsRepository(ScoutHttpConnection connection)
        {
            // TrackStatisticsBase is what separates this repository from HttpStatisticsRepository;
            // everything else is identical.
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.TrackStatisticsBase));
            // The same writer and reader objects cover all five message types registered below.
            var writer = new StatisticsWriter();
            var reader = new StatisticsReader();
            _proxy.RegisterCustomSerialization<StatisticsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsChunkRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsChunkResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsCancellationRequest>(writer, reader);
        }
        #endregion

        #region ITrackStatisticsRepository Members

        /// <summary>
        /// A PUT carries the start request, and the decoded StatisticsResponse is returned; proxy
        /// exceptions are not caught here.
        /// </summary>
        public StatisticsResponse StartStatistics(StatisticsRequest request)
        {
            return _proxy.Put<StatisticsRequest, StatisticsResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }

        /// <summary>
        /// A DELETE carries the cancellation request; no reply body is read.
        /// </summary>
        public void CancelStatistics(StatisticsCancellationRequest cancellationRequest)
        {
            _proxy.Delete(cancellationRequest, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }

        /// <summary>
        /// A POST on the same path asks for the next chunk and returns the decoded
        /// StatisticsChunkResponse.
        /// </summary>
        public StatisticsChunkResponse GetStatisticsChunk(StatisticsChunkRequest request)
        {
            return _proxy.Post<StatisticsChunkRequest, StatisticsChunkResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }
        #endregion
    }
}

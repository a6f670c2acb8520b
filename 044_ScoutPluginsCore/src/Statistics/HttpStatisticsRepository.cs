/*
 * Implements the statistics repository over HTTP by forwarding each call through one proxy bound
 * to the statistics service base address. The request object is sent as the body, and the reply is
 * decoded into the matching response type. The constructor registers custom serialization for all
 * five message types before any method can run, so the proxy has a writer and reader pair for
 * every payload. Start, cancel and chunk fetch all target the same relative path and differ only
 * by HTTP verb: PUT, DELETE and POST.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Прокси объекта взаимодействия с XD.
    /// Использует HTTP для взаимодействия с удаленным объектом.
    /// </summary>
    public class HttpStatisticsRepository : IStatisticsRepository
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
        public HttpStatisticsRepository(ScoutHttpConnection connection)
        {
            // The base URI selects the statistics service; it is the only line that differs from
            // the track statistics repository, which uses TrackStatisticsBase.
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.StatisticsBase));
            // One writer and one reader instance are shared by all five registrations below.
            var writer = new StatisticsWriter();
            var reader = new StatisticsReader();
            _proxy.RegisterCustomSerialization<StatisticsRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsChunkRequest>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsChunkResponse>(writer, reader);
            _proxy.RegisterCustomSerialization<StatisticsCancellationRequest>(writer, reader);
        }
        #endregion

        #region IStatisticsRepository Members

        /// <summary>
        /// Sends the request with PUT and returns the decoded response; nothing here catches
        /// failures, so whatever the proxy raises reaches the caller.
        /// </summary>
        public StatisticsResponse StartStatistics(StatisticsRequest request)
        {
            return _proxy.Put<StatisticsRequest, StatisticsResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }

        /// <summary>
        /// Uses DELETE with the cancellation request as payload and returns nothing, so the caller
        /// gets no confirmation from this call.
        /// </summary>
        public void CancelStatistics(StatisticsCancellationRequest cancellationRequest)
        {
            _proxy.Delete(cancellationRequest, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }

        /// <summary>
        /// Uses POST on the same path as start and cancel, so the verb alone tells the service
        /// which operation is meant.
        /// </summary>
        public StatisticsChunkResponse GetStatisticsChunk(StatisticsChunkRequest request)
        {
            return _proxy.Post<StatisticsChunkRequest, StatisticsChunkResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }
        #endregion
    }
}

using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Прокси репозитория статистики. Передача запросов методам репозитория через объект типа ICommunicator
    /// в формате строк.
    /// </summary>
    public class StatisticsRepositoryProxy : IStatisticsRepository
    {
        /// <summary>
        /// Must equal StatisticsRepositoryHandler.HandlerName, or the messages reach no handler.
        /// </summary>
        private const string Handler = "StatisticsRepository";
        private readonly ICommunicator _communicator;

        /// <summary>
        /// The same writer and reader types as the handler, so both sides share the encoding.
        /// </summary>
        private readonly StatisticsWriter _statisticsWriter = new StatisticsWriter();
        private readonly StatisticsReader _statisticsReader = new StatisticsReader();

        /// <summary>
        /// Создает экземпляр класса
        /// </summary>
        /// <param name="communicator"></param>
        public StatisticsRepositoryProxy(ICommunicator communicator)
        {
            // A communicator is required; every call goes through it.
            if (communicator == null) throw new ArgumentNullException("communicator");
            _communicator = communicator;
        }

        /// <summary>
        /// Запускает построение статистики и блокируется до получения ответа
        /// </summary>
        public StatisticsResponse StartStatistics(StatisticsRequest request)
        {
            // The request crosses the channel as a Base64 string.
            var argumentStr = CustomSerializer.Instance.SerializeBase64(_statisticsWriter, request);
            // Synchronous call through Communicator
            var response = _communicator.Send(Handler, "StartStatistics", argumentStr);
            // A null or invalid reply would fail here, since the handler returns null for unknown
            // methods.
            return CustomSerializer.Instance.DeserializeBase64<StatisticsResponse>(_statisticsReader, response);
        }

        /// <summary>
        /// Отменяет построение статистики
        /// </summary>
        public void CancelStatistics(StatisticsCancellationRequest cancellationRequest)
        {
            // The handler replies with null for cancellation, so the reply is ignored.
            var argumentStr = CustomSerializer.Instance.SerializeBase64(_statisticsWriter, cancellationRequest);
            _communicator.Send(Handler, "CancelStatistics", argumentStr);
        }

        /// <summary>
        /// Запроивает фрагмент запрошенной ранее статистики
        /// </summary>
        public StatisticsChunkResponse GetStatisticsChunk(StatisticsChunkRequest request)
        {
            // The chunk request carries only the session identifier.
            var argumentStr = CustomSerializer.Instance.SerializeBase64(_statisticsWriter, request);
            // Synchronous call through Communicator
            var response = _communicator.Send(Handler, "GetStatisticsChunk", argumentStr);
            // The reply must be Base64 from the handler's GetStatisticsChunk.
            return CustomSerializer.Instance.DeserializeBase64<StatisticsChunkResponse>(_statisticsReader, response);
        }
    }
}

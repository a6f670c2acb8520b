/*
 * Serves the receiving side of string-based statistics calls. A communicator delivers a message
 * whose method name selects one of three operations. The Base64 argument is decoded into the
 * request type, the wrapped repository does the work, and the result is encoded back to Base64 and
 * returned as the reply string. It mirrors StatisticsRepositoryProxy, which uses the same handler
 * name, method names and encoding. A null message, an unknown method and cancellation all yield
 * null.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Обработчик сообщений для репозитория статистики
    /// </summary>
    public class StatisticsRepositoryHandler : ICommunicatorMessageHandler 
    {
        /// <summary>
        /// Writer and reader are created once per handler and reused for every message.
        /// </summary>
        private readonly StatisticsWriter _statisticsWriter = new StatisticsWriter();
        private readonly StatisticsReader _statisticsReader = new StatisticsReader();
        /// <summary>
        /// Наименование обработчика
        /// </summary>
        public const string HandlerName = "StatisticsRepository";
        /// <summary>
        /// All three operations are delegated to this repository; the constructor guarantees it is
        /// not null.
        /// </summary>
        private readonly IStatisticsRepository _statisticsRepository;

        /// <summary>
        /// Создает экземпляр класса 
        /// </summary>
        /// <param name="statisticsRepository"></param>
        public StatisticsRepositoryHandler(IStatisticsRepository statisticsRepository)
        {
            // Rejecting null at construction means Handle and the operation methods never need to
            // check the repository.
            if (statisticsRepository == null)
            {
                throw new ArgumentNullException("statisticsRepository");
            }

            _statisticsRepository = statisticsRepository;
        }

        /// <summary>
        /// Обработка сообщения
        /// </summary>
        /// <param name="communicator"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            // A missing message or method name is treated as nothing to do, not as an error.
            if (message == null || message.Method == null)
                return null;

            // Method names are matched exactly and case-sensitively, so they must equal the
            // strings the sending proxy passes.
            switch (message.Method)
            {
                case "StartStatistics":
                    return StartStatistics(message.Argument);
                // Cancellation has no response payload, so the reply string is null.
                case "CancelStatistics":
                    CancelStatistics(message.Argument);
                    return null;
                case "GetStatisticsChunk":
                    return GetStatisticsChunk(message.Argument);
                // Unknown methods are ignored and answered with null instead of throwing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Запускает построение статистики и блокируется до получения ответа
        /// </summary>
        /// <param name="argumentStr"></param>
        /// <returns></returns>
        public string StartStatistics(string argumentStr)
        {
            // Exceptions from decoding or from the repository are not caught here and propagate to
            // the caller of Handle.
            var request = CustomSerializer.Instance.DeserializeBase64<StatisticsRequest>(_statisticsReader, argumentStr);
            var result = _statisticsRepository.StartStatistics(request);
            return CustomSerializer.Instance.SerializeBase64(_statisticsWriter, result);
        }

        /// <summary>
        /// Отменяет построение статистики
        /// </summary>
        /// <param name="argumentStr"></param>
        public void CancelStatistics(string argumentStr)
        {
            // The decoded request is passed on and nothing is encoded back.
            var request = CustomSerializer.Instance.DeserializeBase64<StatisticsCancellationRequest>(_statisticsReader, argumentStr);
            _statisticsRepository.CancelStatistics(request);
        }

        /// <summary>
        /// Запроивает фрагмент запрошенной ранее статистики
        /// </summary>
        /// <param name="argumentStr"></param>
        /// <returns></returns>
        public string GetStatisticsChunk(string argumentStr)
        {
            // Follows the same decode, delegate and encode sequence as StartStatistics, using the
            // chunk request and response types.
            var request = CustomSerializer.Instance.DeserializeBase64<StatisticsChunkRequest>(_statisticsReader, argumentStr);
            var result = _statisticsRepository.GetStatisticsChunk(request);
            return CustomSerializer.Instance.SerializeBase64(_statisticsWriter, result);
        }
    }
}

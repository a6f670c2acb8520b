using System;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Запрос на отмену построения статистики
    /// </summary>
    public class StatisticsCancellationRequest
    {
        /// <summary>
        /// Создает запрос отмены статистики
        /// </summary>
        public StatisticsCancellationRequest()
        {
        }

        /// <summary>
        /// Создает запрос отмены статистики
        /// </summary>
        /// <param name="sessionId"></param>
        public StatisticsCancellationRequest(Guid sessionId) : this()
        {
            // The session must come from an earlier start; an empty Guid is accepted here.
            SessionId = sessionId;
        }

        /// <summary>
        /// Описывает идентификатор сессии расчета статистики которую нужно отменить 
        /// </summary>
        public Guid SessionId { get; set; }
    }
}

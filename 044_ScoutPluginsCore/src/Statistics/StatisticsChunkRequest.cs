using System;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Запрос на получение статистики
    /// </summary>
    public class StatisticsChunkRequest
    {
        /// <summary>
        /// Объявляет идентификатор сессии
        /// </summary>
        public Guid SessionId { get; set; }

        /// <summary>
        /// Parameterless constructor used by the deserializer.
        /// </summary>
        public StatisticsChunkRequest()
        {
        }

        /// <summary>
        /// The session identifier names the started build whose chunk is wanted.
        /// </summary>
        public StatisticsChunkRequest(Guid sessionId) : this()
        {
            SessionId = sessionId;
        }
    }
}

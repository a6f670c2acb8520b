namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Ответ репозитория статистики на GetStatisticsChunk
    /// </summary>
    public class StatisticsChunkResponse
    {
        /// <summary>
        /// Статус ответа репозитория статистики на запрос 
        /// с коодом ошибки в случае возникновения
        /// </summary>
        public StatisticsChunkResponseStatus Status { get; set; }

        /// <summary>
        /// Описывает код ошибки в случае если запрос выполнен InternalError
        /// </summary>
        public StatisticsErrorCode? ErrorCode { get; set; }

        /// <summary>
        /// Текст ошибки в случае если запрос выполнен с InternaError
        /// </summary>
        public string ErrorText { get; set; }

        /// <summary>
        /// Набор строк статистики
        /// </summary>
        public StatisticsChunk StatisticsChunk { get; set; }

        /// <summary>
        /// All fields start at their defaults, so ErrorCode is null and StatisticsChunk is null
        /// until set.
        /// </summary>
        public StatisticsChunkResponse()
        {
        }
    }
}

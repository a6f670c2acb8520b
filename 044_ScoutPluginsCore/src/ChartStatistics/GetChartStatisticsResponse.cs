namespace Scout.Plugins.Core.ChartStatistics
{
    /// <summary>
    /// Ответ на запрос статистики для графиков
    /// </summary>
    public sealed class GetChartStatisticsResponse
    {
        /// <summary>
        /// Результат выполнения
        /// </summary>
        public readonly ChartStatistics Statistics;

        /// <summary>
        /// Статус выполнения запроса статистики
        /// </summary>
        public readonly ChartStatisticsStatus Status;

        /// <summary>
        /// Код ошибки в случае, если статус запроса равен <seealso cref="ChartStatisticsStatus.Error"/>
        /// </summary>
        public readonly ChartStatisticsErrorCode? ErrorCode;

        /// <summary>
        /// Текст ошибки в случае, если статус запроса равен <seealso cref="ChartStatisticsStatus.Error"/>
        /// </summary>
        public readonly string ErrorText;

        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="statistics">Результат выполнения запроса</param>
        /// <param name="status">Статус выполнения запроса статистики</param>
        /// <param name="errorCode">Код ошибки в случае, если статус запроса равен <seealso cref="ChartStatisticsStatus.Error"/></param>
        /// <param name="errorText">Текст ошибки в случае, если статус запроса равен <seealso cref="ChartStatisticsStatus.Error"/></param>
        public GetChartStatisticsResponse(ChartStatistics statistics, ChartStatisticsStatus status, ChartStatisticsErrorCode? errorCode, string errorText)
        {
            // Values are stored as given. Nothing here enforces that ErrorCode or ErrorText is set
            // only when Status is Error, and statistics may be null.
            Statistics = statistics;
            Status = status;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }
    }
}

namespace Scout.Plugins.Core.ChartStatistics
{
    /// <summary>
    /// Ответ на запрос на запуск получения статистики для графиков
    /// </summary>
    public sealed class StartChartStatisticsResponse
    {
        /// <summary>
        /// Идентификатор запущенного запроса
        /// </summary>
        public readonly long ChartStatisticsId;

        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="chartStatisticsId">Идентификатор запущенного запроса</param>
        public StartChartStatisticsResponse(long chartStatisticsId)
        {
            // The id a client later passes in GetChartStatisticsRequest to fetch the result.
            ChartStatisticsId = chartStatisticsId;
        }
    }
}

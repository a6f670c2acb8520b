using System.Runtime;

namespace Scout.Plugins.Core.ChartStatistics
{
    /// <summary>
    /// Запрос на получение результата запроса статистики для графиков
    /// </summary>
    public class GetChartStatisticsRequest
    {
        /// <summary>
        /// Идентификатор запроса для получения статистики для графиков
        /// </summary>
        public readonly long ChartStatisticsId;

        /// <summary>
        /// Инициализирует новый экземпляр типа
        /// </summary>
        /// <param name="chartStatisticsId">Идентификатор запроса для получения статистики для графиков</param>
        public GetChartStatisticsRequest(long chartStatisticsId)
        {
            // The id is not checked, so zero or a negative value is stored as given.
            ChartStatisticsId = chartStatisticsId;
        }
    }
}

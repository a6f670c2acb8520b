using Infra=Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Услуга выполнения задач ускоренной выборки статистики НБ.
    /// </summary>
    public interface ITrackFastStatisticsRepository : Infra::IRepository
    {
        /// <summary>
        /// Подготавливает к выборке статистику НБ.
        /// </summary>
        /// <param name="request">Параметры для подготовки.</param>
        /// <returns>Результат подготовки.</returns>
        StatisticsResponse StartStatistics(StatisticsRequest request);

        /// <summary>
        /// Отменяет выборку статистики НБ.
        /// </summary>
        /// <param name="cancellationRequest">Задача на остановку вычислений</param>
        void CancelStatistics(StatisticsCancellationRequest cancellationRequest);

        /// <summary>
        /// Выбирает часть статистики с сервиса быстрой выборки. Сервис сам стартует выборку, если её нет.
        /// </summary>
        /// <param name="request">Параметры для выборки.</param>
        /// <returns>Результат выборки.</returns>
        AggregatedStatisticsResponse GetAggregatedStatistics(StatisticsChunkRequest request);
    }
}

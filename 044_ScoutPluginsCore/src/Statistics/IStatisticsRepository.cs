using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// Defines the facade for the asynchronous statistics operations.
    /// </summary>
    public interface IStatisticsRepository : IRepository
    {
        /// <summary>
        /// Submits new statistics task.
        /// </summary>
        /// <param name="request">Request for new task.</param>
        /// <returns>Identifier of the new task.</returns>
        StatisticsResponse StartStatistics(StatisticsRequest request);

        /// <summary>
        /// Cancel the statistics task.
        /// </summary>
        /// <param name="cancellationRequest">Request for statistics task cancellation.</param>
        void CancelStatistics(StatisticsCancellationRequest cancellationRequest);

        /// <summary>
        /// Gets the next chunk of statistics.
        /// </summary>
        /// <param name="request">Request for the next chunk.</param>
        /// <returns>Statistics chunk.</returns>
        StatisticsChunkResponse GetStatisticsChunk(StatisticsChunkRequest request);
    }
}

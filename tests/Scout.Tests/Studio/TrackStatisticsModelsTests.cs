using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.TrackStatistics;
using Scout.Plugins.Core.Statistics;
using Xunit;

namespace Scout.Tests.Studio
{
    /// <summary>
    /// The track statistics model and the fast one each start one statistics session for a request
    /// and poll only that session.
    /// </summary>
    public class TrackStatisticsModelsTests
    {
        // The server starts the session at once and sends its last chunk at the first poll.
        [Fact]
        public void TrackStatistics_AStartedSessionIsTheOnlyOneAndTheOnePolled()
        {
            var repository = new Repository();

            var statistics = Request<ITrackStatisticsRepository>(repository, TrackStatisticsModel.Instance.RequestStatistics);

            Assert.NotNull(statistics);
            var started = Assert.Single(repository.Started);
            Assert.Equal(new[] { started }, repository.Polled.Distinct());
        }

        // The server starts the session at once and has it ready at the first poll.
        [Fact]
        public void TrackFastStatistics_AStartedSessionIsTheOnlyOneAndTheOnePolled()
        {
            var repository = new Repository();

            var statistics = Request<ITrackFastStatisticsRepository>(repository, TrackFastStatisticsModel.Instance.RequestStatistics);

            Assert.NotNull(statistics);
            var started = Assert.Single(repository.Started);
            Assert.Equal(new[] { started }, repository.Polled.Distinct());
        }

        // Registers the fake as TRepository and requests one statistics for unit 7 over one day.
        private static IStatistics[] Request<TRepository>(
            Repository repository,
            Func<int, DateTimeRange, StatisticsDefinition[], Action<StatisticsResponse>, Action<StatisticsChunkResponse>, Task<IStatistics[]>> requestStatistics)
            where TRepository : class, IRepository
        {
            RepositoryController.Instance.RegisterRepository((TRepository)(IRepository)repository);
            try
            {
                var period = new DateTimeRange(new DateTime(2026, 3, 2, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 3, 3, 0, 0, 0, DateTimeKind.Utc));

                return requestStatistics(7, period, new[] { new StatisticsDefinition(Guid.NewGuid()) }, null, null).Result;
            }
            finally
            {
                RepositoryController.Instance.UnRegisterRepository<TRepository>();
            }
        }

        private sealed class Repository : ITrackStatisticsRepository, ITrackFastStatisticsRepository
        {
            public readonly ConcurrentQueue<Guid> Started = new ConcurrentQueue<Guid>();
            public readonly ConcurrentQueue<Guid> Polled = new ConcurrentQueue<Guid>();

            public StatisticsResponse StartStatistics(StatisticsRequest request)
            {
                var sessionId = Guid.NewGuid();
                Started.Enqueue(sessionId);
                return new StatisticsResponse
                {
                    SessionId = sessionId,
                    Status = StatisticsResponseStatus.OK,
                    Statistics = request.Statistics.Select(definition => new StatisticsBuildInfo { StatisticsId = Guid.NewGuid(), StatisticsDefinition = definition }).ToArray()
                };
            }

            public void CancelStatistics(StatisticsCancellationRequest cancellationRequest)
            {
            }

            // The track statistics model's poll.
            public StatisticsChunkResponse GetStatisticsChunk(StatisticsChunkRequest request)
            {
                Polled.Enqueue(request.SessionId);
                return new StatisticsChunkResponse
                {
                    Status = StatisticsChunkResponseStatus.Finished,
                    StatisticsChunk = new StatisticsChunk { IsFinalChunk = true, Statistics = new StatisticsResult[0] }
                };
            }

            // The fast track statistics model's poll.
            public AggregatedStatisticsResponse GetAggregatedStatistics(StatisticsChunkRequest request)
            {
                Polled.Enqueue(request.SessionId);
                return new AggregatedStatisticsResponse { Status = StatisticsChunkResponseStatus.Finished };
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Linq;
using Scout.Infrastructure;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.TrackStatistics;
using Scout.Plugins.Core.Statistics;
using Xunit;

namespace Scout.Tests.Studio
{
    public class TrackStatisticsModelTests
    {
        // The server starts the session at once and sends its last chunk at the first poll.
        [Fact]
        public void AStartedSessionIsTheOnlyOneAndTheOnePolled()
        {
            var repository = new Repository();
            RepositoryController.Instance.RegisterRepository<ITrackStatisticsRepository>(repository);
            try
            {
                var period = new DateTimeRange(new DateTime(2026, 3, 2, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 3, 3, 0, 0, 0, DateTimeKind.Utc));

                var statistics = TrackStatisticsModel.Instance.RequestStatistics(7, period, new[] { new StatisticsDefinition(Guid.NewGuid()) }).Result;

                Assert.NotNull(statistics);
                var started = Assert.Single(repository.Started);
                Assert.Equal(new[] { started }, repository.Polled.Distinct());
            }
            finally
            {
                RepositoryController.Instance.UnRegisterRepository<ITrackStatisticsRepository>();
            }
        }

        private sealed class Repository : ITrackStatisticsRepository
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

            public StatisticsChunkResponse GetStatisticsChunk(StatisticsChunkRequest request)
            {
                Polled.Enqueue(request.SessionId);
                return new StatisticsChunkResponse
                {
                    Status = StatisticsChunkResponseStatus.Finished,
                    StatisticsChunk = new StatisticsChunk { IsFinalChunk = true, Statistics = new StatisticsResult[0] }
                };
            }
        }
    }
}

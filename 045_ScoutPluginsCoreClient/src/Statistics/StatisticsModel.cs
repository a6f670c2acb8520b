/*
 * Builds statistics for a unit through the IStatisticsRepository that RepositoryController
 * supplies, using one lazily created instance. The public Request methods run their work as tasks
 * through Process, which passes exceptions to the exception policy and falls back to default
 * values. BuildStatistics starts a server session and maps each server statistics id back to the
 * caller's definition index. It then polls for chunks at widening intervals, collects partial
 * results per id and aggregates each list into its slot. GetSensorsStatisics sends one sensors
 * definition down the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.DomainObjects;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.Statistics.Aggregation;
using System.Threading;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Client.Statistics
{
    public class StatisticsModel
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the instance once even when several threads
        /// read Instance together. The private constructor leaves Instance as the only way to get
        /// one.
        /// </summary>
        private static readonly Lazy<StatisticsModel> InstanceFactory = new Lazy<StatisticsModel>(() => new StatisticsModel());
        public static StatisticsModel Instance { get { return InstanceFactory.Value; } }

        private StatisticsModel()
        {
        }

        /// <summary>
        /// Polling waits 1 s before the first chunk request, 2 s before the second and 5 s before
        /// every later one.
        /// </summary>
        private static readonly TimeSpan StatisticsFirstRequestPeriod = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan StatisticsSecondRequestPeriod = TimeSpan.FromSeconds(2);
        private static readonly TimeSpan StatisticsRegularRequestPeriod = TimeSpan.FromSeconds(5);

        private IStatisticsRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<IStatisticsRepository>();
        }

        /// <summary>
        /// Runs processMethod on a task. If it is absent or throws, fallbackMethod is tried, and
        /// its exceptions are only logged. With no value from either, the result is default(TOut),
        /// i.e. null for the arrays returned here.
        /// </summary>
        private static Task<TOut> Process<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
                {
                    if (processMethod != null)
                    {
                        try
                        {
                            return processMethod();
                        }
                        catch (Exception e) { ExceptionPolicy.Instance.HandleException(e); }
                    }
                    if (fallbackMethod != null)
                    {
                        try
                        {
                            return fallbackMethod();
                        }
                        catch (Exception e) { LogManager.ExceptionLog.ErrorException(e); }
                    }
                    return default(TOut);
                });
        }

        /// <summary>
        /// Unlike the generic overload, fallbackMethod runs here even after processMethod succeeds,
        /// since no return skips it.
        /// </summary>
        private static Task Process(Action processMethod, Action fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
                {
                    if (processMethod != null)
                    {
                        try
                        {
                            processMethod();
                        }
                        catch (Exception e) { ExceptionPolicy.Instance.HandleException(e); }
                    }
                    if (fallbackMethod != null)
                    {
                        try
                        {
                            fallbackMethod();
                        }
                        catch (Exception e) { LogManager.ExceptionLog.ErrorException(e); }
                    }
                });
        }

        /// <summary>
        /// An empty or null sensors array gives an empty SensorsStatistics without contacting the
        /// server; failures give null.
        /// </summary>
        public Task<SensorsStatistics> RequestSensorsStatistics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            return Process(() => GetSensorsStatisics(unitId, period, sensors));
        }

        /// <summary>
        /// startCallback gets the accepted start response before polling, and finishCallback gets
        /// the last chunk response. Exceptions from either are only logged. The result has one slot
        /// per definition, in the same order.
        /// </summary>
        public Task<IStatistics[]> RequestStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions,
            Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            return Process(() => BuildStatistics(unitId, period, statisticsDefinitions, startCallback, finishCallback));
        }

        /// <summary>
        /// The id to pass is the SessionId of the start response that RequestStatistics hands to
        /// startCallback.
        /// </summary>
        public Task RequestCancelStatistics(Guid statisticsSessionId)
        {
            return Process(() => CancelStatistics(statisticsSessionId));
        }

        private void CancelStatistics(Guid statisticsSessionId)
        {
            var repository = GetRepository();
            if (repository == null) { return; }
            repository.CancelStatistics(new StatisticsCancellationRequest(statisticsSessionId));
        }

        private SensorsStatistics GetSensorsStatisics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            if (sensors == null || sensors.Length == 0) { return new SensorsStatistics(new SensorStatistics[0]); }
            var statisticsSettings = new SensorsStatisticsSettings(sensors);
            var statisticsDefinition = new StatisticsDefinition(CoreStatisticsId.Sensors, statisticsSettings);
            var statistics = BuildStatistics(unitId, period, new[] { statisticsDefinition });
            if (statistics == null || statistics.Length < 1) { return null; }
            return statistics[0] as SensorsStatistics;
        }

        private IStatistics[] BuildStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions,
            Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            if (statisticsDefinitions == null) { return null; }

            var repository = GetRepository();
            if (repository == null) { return null; }

            var unitIdentity = new DomainObjectIdentity(CoreDomainObject.Unit, unitId);
            var statisticsRequest = new StatisticsRequest(period, unitIdentity, statisticsDefinitions);

            // The same request is sent up to three times with no delay between attempts. A null or
            // Error response ends with null, ServerStatisticsBuild stops the retries, and any
            // other status retries. After three attempts the last response is used as it stands.
            const int attemptsCount = 3;
            var attempt = 0;
            StatisticsResponse statisticsStartResponse = null;
            while (attempt++ < attemptsCount)
            {
                statisticsStartResponse = repository.StartStatistics(statisticsRequest);
                if (statisticsStartResponse == null || statisticsStartResponse.Status == StatisticsResponseStatus.Error) { return null; }
                if (statisticsStartResponse.Status == StatisticsResponseStatus.ServerStatisticsBuild) { break; }
            }
            // A session id and exactly one build entry per definition are required; e.g. three
            // definitions answered with two entries give null before polling.
            if (statisticsStartResponse == null
                || statisticsStartResponse.Status == StatisticsResponseStatus.Error
                || statisticsStartResponse.SessionId == null
                || statisticsStartResponse.Statistics == null
                || statisticsStartResponse.Statistics.Length != statisticsDefinitions.Length) { return null; }

            if (startCallback != null)
            {
                try
                {
                    startCallback(statisticsStartResponse);
                }
                catch (Exception e) { LogManager.ExceptionLog.ErrorException(e); }
            }

            var statisticsSessionId = statisticsStartResponse.SessionId.Value;
            // Keyed by the server's StatisticsId, these maps hold the type id used to pick an
            // aggregator, the collected partial results and the caller's definition index.
            var statisticsIdToType = new Dictionary<Guid, Guid>();
            var statisticsIdToStatistics = new Dictionary<Guid, List<IStatistics>>();
            var statisticsIdToIndex = new Dictionary<Guid, int>();
            foreach (var buildInfo in statisticsStartResponse.Statistics)
            {
                if (buildInfo == null) { continue; }
                // Each entry is matched to the first equal definition, and unmatched entries get
                // no map slots, so their chunk results are dropped. With definitions [A, A] both
                // entries map to index 0, so slot 1 stays null.
                for (var i = 0; i < statisticsDefinitions.Length; i++)
                {
                    var statisticsDefinition = statisticsDefinitions[i];
                    if (statisticsDefinition == null || !statisticsDefinition.Equals(buildInfo.StatisticsDefinition)) { continue; }
                    statisticsIdToStatistics[buildInfo.StatisticsId] = new List<IStatistics>();
                    statisticsIdToIndex[buildInfo.StatisticsId] = i;
                    statisticsIdToType[buildInfo.StatisticsId] = statisticsDefinition.StatisticsTypeId;
                    break;
                }
            }

            var pollingPeriod = StatisticsFirstRequestPeriod;
            StatisticsChunkResponse statisticsChunkResponse = null;
            while (true)
            {
                Thread.Sleep(pollingPeriod);
                // The sleep blocks the worker thread. Because of the order of these ifs the period
                // steps once per pass, 1 s to 2 s and then to 5 s; in the reverse order 1 s would
                // jump straight to 5 s.
                if (pollingPeriod == StatisticsSecondRequestPeriod) { pollingPeriod = StatisticsRegularRequestPeriod; }
                if (pollingPeriod == StatisticsFirstRequestPeriod) { pollingPeriod = StatisticsSecondRequestPeriod; }

                statisticsChunkResponse = repository.GetStatisticsChunk(new StatisticsChunkRequest(statisticsSessionId));
                // These statuses end polling, but whatever was already collected is still
                // aggregated and returned.
                if (statisticsChunkResponse == null
                    || statisticsChunkResponse.Status == StatisticsChunkResponseStatus.Error
                    || statisticsChunkResponse.Status == StatisticsChunkResponseStatus.NotFound
                    || statisticsChunkResponse.Status == StatisticsChunkResponseStatus.Expired) { break; }
                if (statisticsChunkResponse.Status != StatisticsChunkResponseStatus.Finished
                    && statisticsChunkResponse.Status != StatisticsChunkResponseStatus.InProgress) { continue; }

                var statisticsChunk = statisticsChunkResponse.StatisticsChunk;
                // An empty chunk ends polling as if it were final.
                if (statisticsChunk.Statistics == null || statisticsChunk.Statistics.Length == 0) { break; }

                foreach (var statisticsResult in statisticsChunk.Statistics)
                {
                    List<IStatistics> statisticsList;
                    if (statisticsResult == null || statisticsResult.Statistics == null
                        || !statisticsIdToStatistics.TryGetValue(statisticsResult.StatisticsId, out statisticsList) || statisticsList == null) { continue; }
                    statisticsList.Add(statisticsResult.Statistics);
                }

                // Apart from the breaks above, only this flag ends the loop; a Finished status
                // alone does not.
                if (statisticsChunk.IsFinalChunk) { break; }
            }

            if (finishCallback != null)
            {
                try
                {
                    // This is the last response read, which may be null or an Error, NotFound or
                    // Expired response.
                    finishCallback(statisticsChunkResponse);
                }
                catch (Exception e) { LogManager.ExceptionLog.ErrorException(e); }
            }

            // Slot i belongs to statisticsDefinitions[i]. It stays null when no entry matched, the
            // type has no aggregator, or aggregation threw. An empty list is still passed to the
            // aggregator.
            var statisticsResults = new IStatistics[statisticsDefinitions.Length];
            foreach (var statisticsIdToListPair in statisticsIdToStatistics)
            {
                int statisticsStorageIndex;
                Guid statisticsTypeId;
                if (!statisticsIdToIndex.TryGetValue(statisticsIdToListPair.Key, out statisticsStorageIndex)) { continue; }
                if (statisticsStorageIndex < 0 || statisticsStorageIndex >= statisticsResults.Length) { continue; }
                if (!statisticsIdToType.TryGetValue(statisticsIdToListPair.Key, out statisticsTypeId)) { continue; }

                var aggregator = StatisticsAggregationController.Instance.GetAggregator(statisticsTypeId);
                if (aggregator == null) { continue; }

                var statisticsList = statisticsIdToListPair.Value;
                if (statisticsList == null) { continue; }

                try
                {
                    statisticsResults[statisticsStorageIndex] = aggregator.Aggregate(statisticsList);
                }
                catch (Exception e) { LogManager.ExceptionLog.ErrorException(e); }
            }

            return statisticsResults;
        }
    }
}

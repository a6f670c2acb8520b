/*
 * Runs chunked statistics requests for one unit on a background task through the track statistics
 * repository. It starts a session with up to three attempts, then polls for chunks and collects
 * every partial result under the server's statistics id. Each collected list is merged with the
 * aggregator registered for its type id. Three maps built from the start response link each server
 * statistics id to its list of partial results, to the index of its definition and to its type id.
 * The result array is aligned with the definitions. Public calls go through Process, which sends
 * failures to ExceptionPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.DomainObjects;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.Client.TrackStatistics
{
    public class TrackStatisticsModel
    {
        private static readonly Lazy<TrackStatisticsModel> InstanceFactory = new Lazy<TrackStatisticsModel>(() => new TrackStatisticsModel(), true);

        /// <summary>
        /// Poll schedule: the first poll waits 0.5 s and every later poll waits 1 s.
        /// </summary>
        private static readonly TimeSpan StatisticsFirstRequestPeriod;
        private static readonly TimeSpan StatisticsSecondRequestPeriod;

        public static TrackStatisticsModel Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }

        static TrackStatisticsModel()
        {
            StatisticsFirstRequestPeriod = TimeSpan.FromSeconds(0.5);
            StatisticsSecondRequestPeriod = TimeSpan.FromSeconds(1);
        }

        private TrackStatisticsModel()
        {
        }

        private ITrackStatisticsRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<ITrackStatisticsRepository>();
        }

        /// <summary>
        /// Returns processMethod's result as soon as it succeeds. If it throws, the exception goes
        /// to ExceptionPolicy and the optional fallback is tried, with its failures only logged.
        /// Otherwise the task's result is default(TOut).
        /// </summary>
        private static Task<TOut> Process<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null)
                {
                    try
                    {
                        return processMethod.Invoke();
                    }
                    catch (Exception ex)
                    {
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        return fallbackMethod.Invoke();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                return default(TOut);
            });
        }

        /// <summary>
        /// No early return follows processMethod, so a given fallbackMethod runs even after
        /// processMethod succeeded.
        /// </summary>
        private static Task Process(Action processMethod, Action fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null)
                {
                    try
                    {
                        processMethod.Invoke();
                    }
                    catch (Exception ex)
                    {
                        ExceptionPolicy.Instance.HandleException(ex);
                    }
                }

                if (fallbackMethod != null)
                {
                    try
                    {
                        fallbackMethod.Invoke();
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }
            });
        }

        public Task<SensorsStatistics> RequestSensorsStatistics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            // The task's result is an empty SensorsStatistics for no sensors. It is null when
            // building fails or slot 0 is not a SensorsStatistics.
            return Process(() => GetSensorsStatisics(unitId, period, sensors));
        }

        public Task<IStatistics[]> RequestStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions, Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            return Process(() => BuildStatistics(unitId, period, statisticsDefinitions, startCallback, finishCallback));
        }

        public Task RequestCancelStatistics(Guid statisticsSessionId)
        {
            return Process(() => CancelStatistics(statisticsSessionId));
        }

        private void CancelStatistics(Guid statisticsSessionId)
        {
            var repository = GetRepository();

            // If there is no repository, there is nothing to cancel
            if (repository == null)
            {
               return;
            }
            
            repository.CancelStatistics(new StatisticsCancellationRequest(statisticsSessionId));
        }

        /// <summary>
        /// Sends all sensors as one Sensors definition, so the aggregated value arrives in slot 0
        /// of the result.
        /// </summary>
        private SensorsStatistics GetSensorsStatisics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            if (sensors == null || sensors.Length == 0)
            {
                return new SensorsStatistics(new SensorStatistics[0]);
            }

            var sensorsSettings = new SensorsStatisticsSettings(sensors);
            var statisticsDefinition = new StatisticsDefinition(CoreStatisticsId.Sensors, sensorsSettings);
            var sensorsStatistics = BuildStatistics(unitId, period, new[] { statisticsDefinition });

            if (sensorsStatistics == null || sensorsStatistics.Length < 1)
            {
                return null;
            }

            return sensorsStatistics[0] as SensorsStatistics;
        }

        /// <summary>
        /// There is no try around this method. Exceptions from the repository reach Process, which
        /// hands them to ExceptionPolicy, and the task's result is then null.
        /// </summary>
        private IStatistics[] BuildStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions, Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null )
        {
            if (statisticsDefinitions == null)
            {
                return null;
            }

            var repository = GetRepository();

            if (repository == null)
            {
                return null;
            }

            var unitIdentity = new DomainObjectIdentity(CoreDomainObjects.CoreDomainObject.Unit, unitId);
            var request = new StatisticsRequest(period, unitIdentity, statisticsDefinitions, StatisticsPriority.High);

            var n = 0;
            StatisticsResponse response = null;

            // Up to three start attempts. A null or Cancelled reply returns null. NoData with a
            // session id stops the attempts; NoData without one returns null. Any other reply
            // with a session id also stops them.
            for (; n < 3; n++)
            {
                response = repository.StartStatistics(request);

                if (response == null
                    || response.Status == StatisticsResponseStatus.Cancelled)
                {
                    return null;
                }

                if (response.Status == StatisticsResponseStatus.NoData)
                {
                    if (response.SessionId.HasValue)
                    {
                        break;
                    }
                    else
                    {
                        return null;
                    }
                }

                if (response.SessionId.HasValue)
                {
                    break;
                }
            }

            // If three attempts gave a non-NoData status without a session id, the last response
            // has no SessionId and the request returns null. The reply must list exactly one build
            // entry per definition.
            if (response == null
                || response.Status == StatisticsResponseStatus.Cancelled
                || !response.SessionId.HasValue
                || response.Statistics == null
                || response.Statistics.Length != statisticsDefinitions.Length)
            {
                return null;
            }

            if (startCallback != null)
            {
                try
                {
                    startCallback(response);
                }
                catch (Exception ex)
                {
                    Scout.Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                }
            }

            var sessionId = response.SessionId.Value;
            var statisticTypeIdMap = new Dictionary<Guid, Guid>();
            var statisticsMap = new Dictionary<Guid, List<IStatistics>>();
            var statisticIndexMap = new Dictionary<Guid, int>();

            // Each build entry is matched to the first definition that Equals its
            // StatisticsDefinition. Entries with no match get no list, so their chunk results are
            // dropped later. If two definitions are equal, both entries map to the first index:
            // one aggregate overwrites the other in that slot, and the second slot stays null.
            foreach (var statisticsBuildInfo in response.Statistics)
            {
                if (statisticsBuildInfo == null)
                    continue;

                for (var j = 0; j < statisticsDefinitions.Length; j++)
                {
                    var definition = statisticsDefinitions[j];

                    if (definition == null || !definition.Equals(statisticsBuildInfo.StatisticsDefinition))
                        continue;

                    statisticsMap[statisticsBuildInfo.StatisticsId] = new List<IStatistics>();
                    statisticIndexMap[statisticsBuildInfo.StatisticsId] = j;
                    statisticTypeIdMap[statisticsBuildInfo.StatisticsId] = definition.StatisticsTypeId;

                    break;
                }
            }

            var wait = StatisticsFirstRequestPeriod;
            StatisticsChunkResponse chunkResponse = null;

            // This loop has no time limit. It ends on a failure status, a finished chunk with no
            // statistics, or a chunk marked final.
            while (true)
            {
                Thread.Sleep(wait);

                // After the first 0.5 s sleep, every later poll waits 1 s.
                if (wait == StatisticsFirstRequestPeriod)
                {
                    wait = StatisticsSecondRequestPeriod;
                }

                chunkResponse = repository.GetStatisticsChunk(new StatisticsChunkRequest(sessionId));

                if (chunkResponse == null
                    || chunkResponse.Status == StatisticsChunkResponseStatus.Cancelled
                    || chunkResponse.Status == StatisticsChunkResponseStatus.CacheMiss
                    || chunkResponse.Status == StatisticsChunkResponseStatus.Error)
                {
                    break;
                }
                else if (chunkResponse.Status != StatisticsChunkResponseStatus.Finished && chunkResponse.Status != StatisticsChunkResponseStatus.PartialFinished)
                {
                    continue;
                }

                var chunk = chunkResponse.StatisticsChunk;

                // A finished chunk with no statistics ends collection; results gathered so far are
                // still aggregated.
                if (chunk.Statistics == null || chunk.Statistics.Length == 0)
                {
                    break;
                }

                // Appends each partial result to the list for its statistics id. Null results and
                // ids not seen in the start response are skipped.
                foreach (var result in chunk.Statistics)
                {
                    if (result == null || result.Statistics == null)
                    {
                        continue;
                    }

                    List<IStatistics> statisticsList;

                    if (!statisticsMap.TryGetValue(result.StatisticsId, out statisticsList) || statisticsList == null)
                    {
                        continue;
                    }

                    statisticsList.Add(result.Statistics);
                }

                // A finished chunk that is not final leads to another poll, so partial results can
                // span several chunks.
                if (chunk.IsFinalChunk)
                {
                    break;
                }
            }

            // Unlike the failure returns in the fast model, this runs after a failure break too.
            // The callback then gets the last chunk response, which may be null or carry
            // Cancelled, CacheMiss or Error.
            if (finishCallback != null)
            {
                try
                {
                    finishCallback(chunkResponse);
                }
                catch (Exception ex)
                {
                    Scout.Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                }
            }

            // There is one slot per definition. A slot stays null when no build entry matched, no
            // aggregator exists or aggregation threw. For example, with definitions [A, B] and
            // chunks holding a1 and a2 only for A, slot 0 is Aggregate([a1, a2]) and slot 1 is
            // null.
            var resultStatistics = new IStatistics[statisticsDefinitions.Length];

            foreach (var pair in statisticsMap)
            {
                int j;
                Guid statisticTypeId;

                // Skips entries whose index or type id is missing, and guards the array index
                // against the result length.
                if (!statisticIndexMap.TryGetValue(pair.Key, out j) || j < 0 || j >= resultStatistics.Length || !statisticTypeIdMap.TryGetValue(pair.Key, out statisticTypeId))
                    continue;

                // The aggregator is chosen by the definition's statistics type id, not by the
                // server's statistics id.
                var aggregator = StatisticsAggregationController.Instance.GetAggregator(statisticTypeId);

                if (aggregator == null || pair.Value == null)
                    continue;

                try
                {
                    // An entry whose chunks held no results still has an empty list and is passed
                    // to the aggregator. A throwing aggregator is logged and leaves its slot null.
                    resultStatistics[j] = aggregator.Aggregate(pair.Value);
                }
                catch (Exception ex)
                {
                    Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                }
            }

            return resultStatistics;
        }
    }
}

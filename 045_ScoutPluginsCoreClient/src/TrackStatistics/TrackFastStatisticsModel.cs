/*
 * Runs statistics requests for one unit on a background task through the track fast statistics
 * repository. It starts a server session with up to three attempts, then polls for an aggregated
 * result with growing waits until the server reports Finished or PartialFinished. The result is
 * returned as one statistic per statistics type id. Each public Request method hands its work to
 * Process, which runs it on a task and routes failures to ExceptionPolicy or the exception log.
 * The only shared state is the static wait periods and the lazily created single instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.DomainObjects;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

namespace Scout.Plugins.Core.Client.TrackStatistics
{
    public class TrackFastStatisticsModel
    {
        /// <summary>
        /// Passing true makes the Lazy thread-safe, so only one instance is ever created even if
        /// Instance is first read from several threads at once.
        /// </summary>
        private static readonly Lazy<TrackFastStatisticsModel> InstanceFactory = new Lazy<TrackFastStatisticsModel>(() => new TrackFastStatisticsModel(), true);

        /// <summary>
        /// Poll schedule: the first poll waits 0.5 s, the second 0.6 s and every later one 1.1 s.
        /// Polling gives up once 120 s have passed since BuildStatistics began its start attempts.
        /// </summary>
        private static readonly TimeSpan StatisticsFirstRequestPeriod;
        private static readonly TimeSpan StatisticsSecondRequestPeriod;
        private static readonly TimeSpan StatisticsRegularRequestPeriod;
        private static readonly TimeSpan MaxRequestPeriod;

        public static TrackFastStatisticsModel Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }

        static TrackFastStatisticsModel()
        {
            StatisticsFirstRequestPeriod = TimeSpan.FromSeconds(0.5);
            StatisticsSecondRequestPeriod = TimeSpan.FromSeconds(0.6);
            StatisticsRegularRequestPeriod = TimeSpan.FromSeconds(1.1);
            MaxRequestPeriod = TimeSpan.FromSeconds(120);
        }

        private TrackFastStatisticsModel()
        {
        }

        private ITrackFastStatisticsRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<ITrackFastStatisticsRepository>();
        }

        /// <summary>
        /// Runs processMethod on a new task and returns its result as soon as it succeeds. If it
        /// throws, the exception goes to ExceptionPolicy and fallbackMethod is tried, with fallback
        /// failures only logged. With no fallback, or a failed fallback, the task's result is
        /// default(TOut), which is null for the reference types used here.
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
                        Scout.Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                return default(TOut);
            });
        }

        /// <summary>
        /// Unlike the generic overload, nothing returns after processMethod. A given fallbackMethod
        /// therefore runs whether processMethod succeeded or threw.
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
                        Scout.Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                    }
                }
            });
        }

        /// <summary>
        /// The task's result is an empty SensorsStatistics when no sensors are given. It is null
        /// when building fails or the first result is not a SensorsStatistics.
        /// </summary>
        public Task<SensorsStatistics> RequestSensorsStatistics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            return Process(() => GetSensorsStatisics(unitId, period, sensors));
        }

        /// <summary>
        /// Both callbacks run on the background task's thread, not the caller's. startCallback
        /// receives the server's start response, which carries the session id needed by
        /// RequestCancelStatistics.
        /// </summary>
        public Task<IStatistics[]> RequestStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions, Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            return Process(() => BuildStatistics(unitId, period, statisticsDefinitions, startCallback, finishCallback));   
        }

        public Task RequestCancelStatistics(Guid statisticsSessionId)
        {
            return Process(() => CancelStatistics(statisticsSessionId));
        }

        /// <summary>
        /// Sends a cancellation for the session id from a StatisticsResponse. A missing repository
        /// makes this a no-op.
        /// </summary>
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
        /// Wraps all sensors into a single Sensors statistics definition, so at most one statistic
        /// is expected back.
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

            // The as cast yields null rather than throwing if the first statistic is of another
            // type.
            return sensorsStatistics[0] as SensorsStatistics;
        }

        /// <summary>
        /// Returns null on every failure path. The outer try logs any exception and also ends in
        /// null, so nothing thrown here reaches Process.
        /// </summary>
        private IStatistics[] BuildStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions, Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            try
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
                // Each ?. step yields null when there is no connection instance, connection or
                // current user. The request then carries a null CustomTimezoneOlsonId.
                var timezoneOlsonId = ScoutServerConnection.Instance?.GetCurrentConnection()?.GetCurrentUser()?.TimeZoneOlsonId;
                var request = new StatisticsRequest(period, unitIdentity, statisticsDefinitions, StatisticsPriority.High) { CustomTimezoneOlsonId = timezoneOlsonId };

                var n = 0;
                var startTime = DateTime.UtcNow;
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                StatisticsResponse response = null;

                // Up to three start attempts. A null or Cancelled reply ends the request with
                // null. NoData with a session id stops the attempts; NoData without one returns
                // null. Any other reply with a session id also stops them.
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

                // This check is still needed after the loop. If all three attempts returned a
                // non-NoData status without a session id, the loop ends with a response that has
                // no SessionId. The start reply must also hold exactly one build entry per
                // definition; for example, 2 definitions and 1 entry returns null.
                if (response == null
                    || response.Status == StatisticsResponseStatus.Cancelled
                    || !response.SessionId.HasValue
                    || response.Statistics == null
                    || response.Statistics.Length != statisticsDefinitions.Length)
                {
                    return null;
                }

                // A throwing callback is logged and does not stop the request.
                if (startCallback != null)
                {
                    try
                    {
                        startCallback(response);
                    }
                    catch (Exception ex)
                    {
                        Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                    }
                }

                var sessionIdIdentity = response.SessionId.Value;
                // Keyed by statistics type id. A later statistic with the same type id overwrites
                // an earlier one, so the returned array can be shorter than statisticsDefinitions
                // and is not matched to its order.
                var aggregatedStatistics = new Dictionary<Guid, IStatistics>();
                var wait = StatisticsFirstRequestPeriod;

                AggregatedStatisticsResponse chunkResponse;

                // Keeps polling while the status is anything other than Finished, PartialFinished
                // or one of the failure statuses. Each pass blocks this task's thread for the
                // current wait.
                do
                {
                    Thread.Sleep(wait);

                    // Do not wait more than max request period
                    if (DateTime.UtcNow > startTime + MaxRequestPeriod)
                    {
                        return null;
                    }

                    // These two checks must stay in this order. Checking the first period first
                    // would turn 0.5 into 0.6 and then, in the same pass, into 1.1, skipping the
                    // 0.6 s wait.
                    if (wait == StatisticsSecondRequestPeriod)
                    {
                        wait = StatisticsRegularRequestPeriod;
                    }

                    if (wait == StatisticsFirstRequestPeriod)
                    {
                        wait = StatisticsSecondRequestPeriod;
                    }
                    chunkResponse = repository.GetAggregatedStatistics(new StatisticsChunkRequest(sessionIdIdentity));
                   
                    // Any of these statuses ends the whole request with null, and no
                    // finishCallback is made.
                    if (chunkResponse == null
                        || chunkResponse.Status == StatisticsChunkResponseStatus.Cancelled
                        || chunkResponse.Status == StatisticsChunkResponseStatus.CacheMiss
                        || chunkResponse.Status == StatisticsChunkResponseStatus.Error)     // if something went wrong return null
                    {
                        return null;
                    }
                } while (chunkResponse.Status != StatisticsChunkResponseStatus.Finished && chunkResponse.Status != StatisticsChunkResponseStatus.PartialFinished);

                // finished
                if (chunkResponse.AggregatedStatistic != null && chunkResponse.AggregatedStatistic.Length != 0)
                {
                    // Only the final chunk response's AggregatedStatistic array is used; null
                    // entries in it are skipped.
                    foreach (var aggregatedStatistic in chunkResponse.AggregatedStatistic)
                    {
                        if (aggregatedStatistic != null)
                        {
                            aggregatedStatistics[aggregatedStatistic.StatisticTypeId] = aggregatedStatistic.Statistic;
                        }
                    }
                }

                if (finishCallback != null)
                {
                    try
                    {
                        // The callback receives a new, empty StatisticsChunkResponse, not the
                        // server's final chunk response.
                        finishCallback(new StatisticsChunkResponse());
                    }
                    catch (Exception ex)
                    {
                        Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
                    }
                }            

                stopwatch.Stop();

                // Copies the dictionary's values into a new array, in the dictionary's enumeration
                // order.
                return aggregatedStatistics.Values.ToArray();
            }
            catch (Exception ex)
            {
                Infrastructure.Logging.LogManager.ExceptionLog.ErrorException(ex);
            }

            return null;
        }
    }
}

/*
 * Runs statistics requests for a unit against the statistics repository on background tasks and
 * assembles the results. Public Request methods wrap private workers in Process. Process starts a
 * task, passes a worker's exception to the exception policy, and falls back to an optional second
 * delegate. BuildStatistics starts a session with up to three attempts and maps each returned
 * statistics id to its definition's position and type. It then polls chunks every 200 ms until a
 * final, empty or failing one arrives, and aggregates each id's collected pieces into an output
 * array ordered like the definitions. A single instance is created lazily.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CoreStatistics.Ss;    
using Scout.Plugins.Core.DomainObjects;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;


namespace Scout.Plugins.Core.CoreStatistics
{
    public class PluginsStatisticsBuilder
    {
        /// <summary>
        /// Created on first access to Instance; the true flag makes Lazy initialization
        /// thread-safe, so concurrent first callers get the same object.
        /// </summary>
        private static readonly Lazy<PluginsStatisticsBuilder> InstanceFactory
            = new Lazy<PluginsStatisticsBuilder>(() => new PluginsStatisticsBuilder(), true);

        /// <summary>
        /// Private, so Instance is the only way to obtain the builder.
        /// </summary>
        private PluginsStatisticsBuilder()
        {
        }

        public static PluginsStatisticsBuilder Instance
        {
            get { return InstanceFactory.Value; }
        }


        /// <summary>
        /// Looked up on every call rather than stored. The workers below treat a null repository as
        /// no result and return early.
        /// </summary>
        private IStatisticsRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<IStatisticsRepository>();
        }


        /// <summary>
        /// Runs processMethod on a task and returns its value. If processMethod is null or throws,
        /// the exception goes to the exception policy and fallbackMethod runs instead, with its own
        /// failures only logged. When neither yields a value, the task result is default(TOut),
        /// which is null for reference types.
        /// </summary>
        private static Task<TOut> Process<TOut>(Func<TOut> processMethod, Func<TOut> fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
                {
                    if (processMethod != null)
                    {
                        try
                        {
                            TOut output = processMethod();
                            return output;
                        }
                        catch (Exception exception)
                        {
                            ExceptionPolicy.Instance.HandleException(exception);
                        }
                    }

                    if (fallbackMethod != null)
                    {
                        try
                        {
                            return fallbackMethod();
                        }
                        catch (Exception exception)
                        {
                            LogManager.ExceptionLog.ErrorException(exception);
                        }
                    }

                    // Reached when processMethod is null or threw, and fallbackMethod is null or
                    // threw too.
                    return default(TOut);
                });
        }


        /// <summary>
        /// Unlike the generic overload, fallbackMethod here runs after processMethod even when
        /// processMethod completes without error.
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
                        catch (Exception exception)
                        {
                            ExceptionPolicy.Instance.HandleException(exception);
                        }
                    }

                    if (fallbackMethod != null)
                    {
                        try
                        {
                            fallbackMethod();
                        }
                        catch (Exception exception)
                        {
                            LogManager.ExceptionLog.ErrorException(exception);
                        }
                    }

                    return;
                });
        }




        /// <summary>
        /// No fallback is passed, so if the worker throws and the exception policy does not
        /// rethrow, the task result is null.
        /// </summary>
        public Task<SensorsStatistics> RequestSensorsStatistics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            return Process(() => GetSensorsStatisics(unitId, period, sensors));
        }



        /// <summary>
        /// Both callbacks run on the task's thread inside BuildStatistics. startCallback runs once
        /// a session has started, and finishCallback runs after polling stops, receiving the last
        /// chunk response.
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
        /// Does nothing when no repository is available; otherwise it asks the repository to cancel
        /// the given session.
        /// </summary>
        private void CancelStatistics(Guid statisticsSessionId)
        {
            IStatisticsRepository repository = GetRepository();
            if (repository == null)
            {
                return;
            }


            repository.CancelStatistics(new StatisticsCancellationRequest(statisticsSessionId));
        }


        private SensorsStatistics GetSensorsStatisics(int unitId, DateTimeRange period, SensorDefinition[] sensors)
        {
            // A null or empty sensor list yields an empty statistics object without contacting the
            // repository.
            if (sensors == null || sensors.Length == 0)
            {
                return new SensorsStatistics(new SensorStatistics[0]);
            }


            // Wraps all sensors into one Sensors definition, so BuildStatistics returns a
            // one-element array whose slot 0 holds the result.
            var settings = new SensorsStatisticsSettings(sensors);
            var definition = new StatisticsDefinition(CoreStatisticsId.Sensors, settings);
            IStatistics[] statistics = BuildStatistics(unitId, period, new[] { definition });
            if (statistics == null || statistics.Length < 1)
            {
                return null;
            }

            // The as cast gives null if slot 0 was left empty or holds another statistics type.
            return statistics[0] as SensorsStatistics;
        }



        private IStatistics[] BuildStatistics(int unitId, DateTimeRange period, StatisticsDefinition[] statisticsDefinitions, Action<StatisticsResponse> startCallback = null, Action<StatisticsChunkResponse> finishCallback = null)
        {
            if (statisticsDefinitions == null)
            {
                return null;
            }

            IStatisticsRepository repository = GetRepository();
            if (repository == null)
            {
                return null;
            }

            // The request targets the unit domain object with the given id and uses high priority.
            DomainObjectIdentity unitIdentity = new DomainObjectIdentity(CoreDomainObject.Unit, unitId);
            var request = new StatisticsRequest(period,
                                                unitIdentity,
                                                statisticsDefinitions,
                                                StatisticsPriority.High);

            // Up to three StartStatistics attempts are made. A null or Error response returns at
            // once, OK with a session id breaks out, and OK without one gives up. Any other status
            // retries immediately with no pause.
            const int maxTriesCount = 3;
            int tryIndex;
            StatisticsResponse startResponse = null;
            for (tryIndex = 0; tryIndex < maxTriesCount; tryIndex++)
            {
                startResponse = repository.StartStatistics(request);

                if (startResponse == null
                    || startResponse.Status == StatisticsResponseStatus.Error)
                {
                    // There can be error with one of request definition
                    return null;
                }


                if (startResponse.Status == StatisticsResponseStatus.OK)
                {
                    if (startResponse.SessionId != null)
                    {
                        break;
                    }

                    return null;
                }
            }

            // This check also catches the case where all three attempts ended in a non-OK status.
            // The response must carry one build info per requested definition, or nothing is
            // built.
            if (startResponse == null
                || startResponse.Status == StatisticsResponseStatus.Error
                || startResponse.SessionId == null
                || startResponse.Statistics == null
                || startResponse.Statistics.Length != statisticsDefinitions.Length)
            {
                return null;
            }

            // A throwing callback is logged but does not stop the build.
            if (startCallback != null)
            {
                try
                {
                    startCallback(startResponse);
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog.ErrorException(exception);
                }
            }

            Guid sessionId = startResponse.SessionId.Value;

            // These three maps share the server's statistics id as key. They record which output
            // slot the id fills, which aggregator type it needs, and the pieces collected for it
            // so far.
            var statisticsIdToTypeIdMap = new System.Collections.Generic.Dictionary<Guid, Guid>();
            var statisticsResults = new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<IStatistics>>();
            var statisticsIdToIndexMap = new System.Collections.Generic.Dictionary<Guid, int>();
            foreach (StatisticsBuildInfo buildInfo in startResponse.Statistics)
            {
                if (buildInfo == null)
                {
                    continue;
                }

                // Build info is matched to a definition by Equals, and the first equal definition
                // wins. With duplicate definitions [A, A], both ids map to index 0, so slot 1
                // stays null.
                for (int definitionIndex = 0; definitionIndex < statisticsDefinitions.Length; definitionIndex++)
                {
                    StatisticsDefinition statisticsDefinition = statisticsDefinitions[definitionIndex];
                    if (statisticsDefinition == null || !statisticsDefinition.Equals(buildInfo.StatisticsDefinition))
                    {
                        continue;
                    }


                    // Registering an id here is what lets its chunk results be kept; results for
                    // unregistered ids are skipped during polling.
                    statisticsResults[buildInfo.StatisticsId] = new System.Collections.Generic.List<IStatistics>();
                    statisticsIdToIndexMap[buildInfo.StatisticsId] = definitionIndex;
                    statisticsIdToTypeIdMap[buildInfo.StatisticsId] = statisticsDefinition.StatisticsTypeId;
                    break;
                }
            }


            StatisticsChunkResponse response = null;

            while (true)
            {
                response = repository.GetStatisticsChunk(new StatisticsChunkRequest(sessionId));

                // Polling ends on a null response or an Error, None or Cancelled status. Results
                // gathered so far are still aggregated below.
                if (response == null
                    || response.Status == StatisticsChunkResponseStatus.Error
                    || response.Status == StatisticsChunkResponseStatus.None
                    || response.Status == StatisticsChunkResponseStatus.Cancelled)
                {
                    break;
                }

                // Any status not handled here skips straight to the sleep and polls again.
                if (response.Status == StatisticsChunkResponseStatus.Finished
                    || response.Status == StatisticsChunkResponseStatus.PartialFinished)
                {
                    StatisticsChunk chunk = response.StatisticsChunk;
                    
                    // A finished chunk with no statistics is treated as the end of the data.
                    if (chunk.Statistics == null || chunk.Statistics.Length == 0)
                    {
                        break;
                    }


                    foreach (StatisticsResult statisticsResult in chunk.Statistics)
                    {
                        System.Collections.Generic.List<IStatistics> result;
                        if (statisticsResult != null
                            && statisticsResult.Statistics != null
                            && statisticsResults.TryGetValue(statisticsResult.StatisticsId, out result)
                            && result != null)
                        {
                            // Several chunks can carry pieces for the same id. They accumulate
                            // here and are merged by the aggregator at the end.
                            result.Add(statisticsResult.Statistics);
                        }
                    }
                    

                    if (chunk.IsFinalChunk)
                    {
                        break;
                    }
                }
                

                // Waits 200 ms between polls, including after a partial chunk. The loop has no
                // overall time limit.
                Thread.Sleep(200);
            }

            // response is the last one received, which may be null, an error or cancellation
            // response, or the final chunk.
            if (finishCallback != null)
            {
                try
                {
                    finishCallback(response);
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog.ErrorException(exception);
                }
            }


            // The output keeps the order of statisticsDefinitions. A slot stays null when its
            // definition got no build info or no aggregator, or when aggregation threw. For
            // definitions [A, B] where only B's id was matched, the result is [null, aggregate of
            // B].
            var statistics = new IStatistics[statisticsDefinitions.Length];
            foreach (var statisticsResult in statisticsResults)
            {
                int statisticsIndex;
                if (!statisticsIdToIndexMap.TryGetValue(statisticsResult.Key, out statisticsIndex))
                {
                    continue;
                }


                if (statisticsIndex < 0 || statisticsIndex >= statistics.Length)
                {
                    continue;
                }

                Guid statisticsTypeId;
                if (!statisticsIdToTypeIdMap.TryGetValue(statisticsResult.Key, out statisticsTypeId))
                {
                    continue;
                }
                
                IStatisticsAggregator aggregator = StatisticsAggregationController.Instance.GetAggregator(statisticsTypeId);
                if (aggregator == null)
                {
                    continue;
                }

                
                // Ids that received no pieces still reach the aggregator with an empty list,
                // because every registered id starts with a new list.
                if (statisticsResult.Value == null)
                {
                    continue;
                }

                try
                {
                    // An aggregation failure is logged for this slot only, and later slots are
                    // still filled.
                    statistics[statisticsIndex] = aggregator.Aggregate(statisticsResult.Value);
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog.ErrorException(exception);
                }
            }

            return statistics;
        }
    }
}

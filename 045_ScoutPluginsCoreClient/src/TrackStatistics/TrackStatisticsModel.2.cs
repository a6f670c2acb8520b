/*
 * Runs statistics requests against the track statistics repository on background tasks and exposes
 * one shared instance. Each public Request method wraps a private worker in Process, which starts
 * a task, hands exceptions to the exception policy and yields default on failure. BuildStatistics
 * starts a session, maps each returned statistics id to its definition index, and polls for chunks
 * with Thread.Sleep until a final, empty or ended chunk arrives. It then aggregates each id's
 * pieces into its definition's slot. GetSensorsStatisics is a one-definition case of
 * BuildStatistics.
 */
namespace Scout.Plugins.Core.Client.TrackStatistics
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	using Scout.Infrastructure;
	using Scout.Infrastructure.Logging;
	using Scout.Infrastructure.Repositories;
	using Scout.Plugins.Core.CoreDomainObjects;
	using Scout.Plugins.Core.CoreStatistics;
	using Scout.Plugins.Core.CoreStatistics.Ss;
	using Scout.Plugins.Core.DomainObjects;
	using Scout.Plugins.Core.Sensors;
	using Scout.Plugins.Core.Statistics;
	using Scout.Plugins.Core.Statistics.Aggregation;

	public class TrackStatisticsModel
	{
		#region Private static

		/// <summary>
		/// The instance.
		/// </summary>
		private static readonly Lazy<TrackStatisticsModel> InstanceFactory;

		/// <summary>
		/// First request period for statistics
		/// </summary>
		private static readonly TimeSpan StatisticsFirstRequestPeriod;

		/// <summary>
		/// Second request period for statistics.
		/// </summary>
		private static readonly TimeSpan StatisticsSecondRequestPeriod;

		#endregion

		#region Public static

		/// <summary>
		/// The Singleton instance
		/// </summary>
		public static TrackStatisticsModel Instance {
			get { return InstanceFactory.Value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes static members of the <see cref="TrackStatisticsModel"/> class.
		/// </summary>
		static TrackStatisticsModel()
		{
			// Chunk polling waits 0.5 seconds before the first request and 1 second before every
			// later one; BuildStatistics compares against this value to know when to switch.
			StatisticsFirstRequestPeriod = TimeSpan.FromSeconds(0.5);
			StatisticsSecondRequestPeriod = TimeSpan.FromSeconds(1);

			// The true argument makes the Lazy thread-safe, so concurrent first reads of Instance
			// still build only one model.
			InstanceFactory = new Lazy<TrackStatisticsModel>(
				() => new TrackStatisticsModel(),
				true);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TrackStatisticsModel" /> class.
		/// </summary>
		private TrackStatisticsModel()
		{
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Fetched on every call from the shared RepositoryController; callers treat a null
		/// repository as nothing to do.
		/// </summary>
		private ITrackStatisticsRepository GetRepository() {
			var repositoryController = RepositoryController.Instance;
			return repositoryController.GetRepository<ITrackStatisticsRepository>();
		}

		/// <summary>
		/// The process.
		/// </summary>
		/// <param name="processMethod">The process method.</param>
		/// <param name="fallbackMethod">The fallback method.</param>
		/// <typeparam name="TOut">The return type.</typeparam>
		/// <returns>
		/// The <see cref="Task{TResult}" />  task.
		/// </returns>
		private static Task<TOut> Process<TOut>(
			Func<TOut> processMethod,
			Func<TOut> fallbackMethod = null)
		{
			// The delegates' exceptions are caught inside the task, so it completes instead of
			// faulting.
			return Task.Factory.StartNew(
				() =>
				{
					if (processMethod != null)
					{
						try
						{
							return processMethod.Invoke();
						}
						catch (Exception e)
						{
							// After the policy handles the error, control falls through to the
							// fallback, if there is one.
							ExceptionPolicy.Instance.HandleException(e);
						}
					}

					if (fallbackMethod != null)
					{
						try
						{
							return fallbackMethod.Invoke();
						}
						catch (Exception e)
						{
							// Fallback errors are only logged, leaving the default result below.
							LogManager.ExceptionLog.ErrorException(e);
						}
					}

					// Reached when the process method is null or threw and no fallback returned;
					// for reference result types this is null.
					return default(TOut);
				});
		}

		/// <summary>
		/// The process.
		/// </summary>
		/// <param name="processMethod">The process method.</param>
		/// <param name="fallbackMethod">The fallback method.</param>        
		/// <returns>
		/// The <see cref="Task"/> task.
		/// </returns>
		private static Task Process(Action processMethod, Action fallbackMethod = null)
		{
			// Unlike the generic overload, the fallback here runs after the process method whether
			// it succeeded or threw.
			return Task.Factory.StartNew(
				() =>
				{
					if (processMethod != null)
					{
						try
						{
							processMethod.Invoke();
						}
						catch (Exception e)
						{
							ExceptionPolicy.Instance.HandleException(e);
						}
					}

					if (fallbackMethod != null)
					{
						try
						{
							fallbackMethod.Invoke();
						}
						catch (Exception e)
						{
							LogManager.ExceptionLog.ErrorException(e);
						}
					}
				});
		}
		#endregion

		/// <summary>
		/// Requests the sensores statistics.
		/// </summary>
		/// <param name="unitId">The unit id.</param>
		/// <param name="period">The period.</param>
		/// <param name="sensors">The sensors.</param>
		/// <returns>The <see cref="Task"/> task.</returns>
		public Task<SensorsStatistics> RequestSensorsStatistics(
			int unitId,
			DateTimeRange period,
			SensorDefinition[] sensors)
		{
			// No fallback is given, so a failure inside the worker completes the task with a null
			// result.
			return Process(() => GetSensorsStatisics(unitId, period, sensors));
		}

		/// <summary>
		/// Requests the statistics.
		/// </summary>
		/// <param name="unitId">The unit id.</param>
		/// <param name="period">The period.</param>
		/// <param name="statisticsDefinitions">The statistics definitions.</param>
		/// <param name="startCallback">The start Callback.</param>
		/// <param name="finishCallback">The finish Callback.</param>
		/// <returns>The <see cref="Task"/> task.</returns>
		public Task<IStatistics[]> RequestStatistics(int unitId,
			DateTimeRange period,
			StatisticsDefinition[] statisticsDefinitions,
			Action<StatisticsResponse> startCallback = null,
			Action<StatisticsChunkResponse> finishCallback = null)
		{
			// Both callbacks run on the task's background thread, not on the caller's thread.
			return Process(() => BuildStatistics(unitId, period, statisticsDefinitions, startCallback, finishCallback));
		}

		/// <summary>
		/// Requests the cancel statistics.
		/// </summary>
		/// <param name="statisticsSessionId">The statistics session id.</param>
		/// <returns>The <see cref="Task"/> task.</returns>
		public Task RequestCancelStatistics(Guid statisticsSessionId)
		{
			// A failure here is handled by the exception policy inside Process, so the returned
			// task still completes normally.
			return Process(() => CancelStatistics(statisticsSessionId));
		}

		/// <summary>
		/// Cancels the statistics.
		/// </summary>
		/// <param name="statisticsSessionId">The statistics session id.</param>
		private void CancelStatistics(Guid statisticsSessionId)
		{
			var repository = GetRepository();
			// Nothing is sent when no repository is registered.
			if (repository == null)
			{
				return;
			}
			var request = new StatisticsCancellationRequest(statisticsSessionId);
			repository.CancelStatistics(request);
		}

		/// <summary>
		/// The get sensors statisics.
		/// </summary>
		/// <param name="unitId">The unit id.</param>
		/// <param name="period">The period.</param>
		/// <param name="sensors">The sensors.</param>
		/// <returns>The <see cref="SensorsStatistics"/>.</returns>
		private SensorsStatistics GetSensorsStatisics(
			int unitId,
			DateTimeRange period,
			SensorDefinition[] sensors)
		{
			// Prepare blank result for empty sensors list
			if (sensors == null || sensors.Length == 0)
			{
				// A null or empty sensor list returns an empty result without starting a
				// statistics session.
				return new SensorsStatistics(new SensorStatistics[0]);
			}

			var settings = new SensorsStatisticsSettings(sensors);
			var statisticsDefinition = new StatisticsDefinition(
					CoreStatisticsId.Sensors,
					settings);

			var statisticsDefinitions = new[] { statisticsDefinition };
			// No callbacks are passed, so this call returns only once polling has ended.
			var statistics = BuildStatistics(unitId, period, statisticsDefinitions);

			// Null covers a missing repository, a failed start and a response that does not match
			// the request.
			if (statistics == null || statistics.Length < 1)
			{
				return null;
			}

			// The slot may itself be null if no aggregate was built, and the as cast yields null
			// if the aggregate is another type.
			return statistics[0] as SensorsStatistics;
		}

		/// <summary>
		/// Builds the statistics.
		/// </summary>
		/// <param name="unitId">The unit id.</param>
		/// <param name="period">The period.</param>
		/// <param name="statisticsDefinitions">The statistics definitions.</param>
		/// <param name="startCallback">The start Callback.</param>
		/// <param name="finishCallback">The finish Callback.</param>
		/// <returns>The <see cref="IStatistics"/> statistics.</returns>
		private IStatistics[] BuildStatistics(int unitId,
			DateTimeRange period,
			StatisticsDefinition[] statisticsDefinitions,
			Action<StatisticsResponse> startCallback = null,
			Action<StatisticsChunkResponse> finishCallback = null)
		{
			// Without definitions there is nothing to size the result by, so null is returned.
			if (statisticsDefinitions == null)
			{
				return null;
			}

			var repository = GetRepository();
			if (repository == null)
			{
				return null;
			}

			// Statistics are requested for one unit, addressed by its domain identity, at standard
			// priority.
			var unitIdentity = new DomainObjectIdentity(CoreDomainObject.Unit, unitId);
			var request = new StatisticsRequest(
					period,
					unitIdentity,
					statisticsDefinitions,
					StatisticsPriority.Std);

			const int StatisticsStartRetryCount = 3;
			// Request statistics
			StatisticsResponse response = null;
			// Only statuses other than Failed and Ok cause a retry. A null or Failed response
			// aborts, Ok with a session id breaks out, and Ok without one aborts. After three
			// other statuses the last response falls through to the check below.
			for (var retyIndex = 0; retyIndex < StatisticsStartRetryCount; retyIndex++)
			{
				response = repository.StartStatistics(request);
				if (response == null || response.Status == StatisticsResponseStatus.Failed)
				{
					return null;
				}

				if (response.Status == StatisticsResponseStatus.Ok)
				{
					if (response.SessionId != null)
					{
						break;
					}

					return null;
				}
			}

			// The response must carry exactly one statistics info per requested definition; with
			// two definitions and one info, null is returned before any polling.
			if (response == null
				 || response.Status == StatisticsResponseStatus.Failed
				 || response.SessionId == null
				 || response.Statistics == null
				 || response.Statistics.Length != statisticsDefinitions.Length)
			{
				return null;
			}

			// A throwing start callback is logged and does not stop the build.
			if (startCallback != null)
			{
				try
				{
					startCallback.Invoke(response);
				}
				catch (Exception e)
				{
					LogManager.ExceptionLog.ErrorException(e);
				}
			}

			Guid sessionId = response.SessionId.Value;
			// All three maps are keyed by the statistics id returned in the response and give its
			// type id, its collected pieces and its index in statisticsDefinitions.
			var dictionaryStatisticsIdTypeId = new Dictionary<Guid, Guid>();
			var dictionaryStatisticsIdStatistics = new Dictionary<Guid, List<IStatistics>>();
			var dictionaryStatisticsIdDefinitionIndex = new Dictionary<Guid, int>();

			foreach (var statisticsInfo in response.Statistics)
			{
				if (statisticsInfo == null)
				{
					continue;
				}
				for (var i = 0; i < statisticsDefinitions.Length; i++)
				{
					var definition = statisticsDefinitions[i];
					if (definition == null)
					{
						continue;
					}

					// Matching uses the definition's Equals; if two definitions are equal, the
					// first index wins because of the break.
					if (!definition.Equals(statisticsInfo.StatisticsDefinition))
					{
						continue;
					}

					// An id whose info matches no definition gets no list, so its chunk data is
					// ignored later.
					dictionaryStatisticsIdStatistics[statisticsInfo.StatisticsId] = new List<IStatistics>();
					dictionaryStatisticsIdDefinitionIndex[statisticsInfo.StatisticsId] = i;
					dictionaryStatisticsIdTypeId[statisticsInfo.StatisticsId] = definition.StatisticsTypeId;
					break;
				}
			}

			// Request cunks
			TimeSpan requestPeriod = StatisticsFirstRequestPeriod;
			StatisticsChunkResponse chunkResponse = null;
			while (true)
			{
				// The wait comes before each request, so chunks are asked for at 0.5 s after
				// start, then at 1.5 s, 2.5 s and so on.
				Thread.Sleep(requestPeriod);

				if (requestPeriod == StatisticsFirstRequestPeriod)
				{
					requestPeriod = StatisticsSecondRequestPeriod;
				}

				var chunkRequest = new StatisticsChunkRequest(sessionId);
				chunkResponse = repository.GetStatisticsChunk(chunkRequest);

				// A null response or an aborted or deleted session ends polling and keeps whatever
				// was gathered so far.
				if (chunkResponse == null
					 || chunkResponse.Status == StatisticsChunkResponseStatus.Aborted
					 || chunkResponse.Status == StatisticsChunkResponseStatus.Deleted)
				{
					break;
				}

				// Any status other than Continue or Completed polls again after another one-second
				// wait.
				if (chunkResponse.Status != StatisticsChunkResponseStatus.Continue
					 && chunkResponse.Status != StatisticsChunkResponseStatus.Completed)
				{
					continue;
				}

				var chunk = chunkResponse.StatisticsChunk;
				// A chunk with no statistics ends polling even if it is not marked final.
				if (chunk.Statistics == null || chunk.Statistics.Length == 0)
				{
					break;
				}

				foreach (var statisticsBuildResult in chunk.Statistics)
				{
					List<IStatistics> resultList;
					// Pieces with no statistics or an unknown id are dropped.
					if (statisticsBuildResult != null
						 && statisticsBuildResult.Statistics != null
						 && dictionaryStatisticsIdStatistics.TryGetValue(statisticsBuildResult.StatisticsId, out resultList)
						 && resultList != null)
					{
						resultList.Add(statisticsBuildResult.Statistics);
					}
				}

				if (chunk.IsFinalChunk)
				{
					break;
				}
			}

			// Receives the last chunk response, which may be null or an aborted or deleted one.
			if (finishCallback != null)
			{
				try
				{
					finishCallback.Invoke(chunkResponse);
				}
				catch (Exception e)
				{
					LogManager.ExceptionLog.ErrorException(e);
				}
			}

			// Result slots line up with statisticsDefinitions. A slot stays null when no info
			// matched it, no aggregator exists for its type or aggregation threw.
			var list = new IStatistics[statisticsDefinitions.Length];
			foreach (var pair in dictionaryStatisticsIdStatistics)
			{
				int definitionIndex;
				Guid statisticsTypeId;
				if (dictionaryStatisticsIdDefinitionIndex.TryGetValue(pair.Key, out definitionIndex)
					 && definitionIndex >= 0 && definitionIndex < list.Length
					 && dictionaryStatisticsIdTypeId.TryGetValue(pair.Key, out statisticsTypeId))
				{
					// The aggregator chosen by type id merges all pieces of one id into a single
					// result, even when no chunk delivered any.
					var aggregator = StatisticsAggregationController.Instance.GetAggregator(statisticsTypeId);
					if (aggregator != null && pair.Value != null)
					{
						// Aggregate
						try
						{
							list[definitionIndex] = aggregator.Aggregate(pair.Value);
						}
						catch (Exception e)
						{
							LogManager.ExceptionLog.ErrorException(e);
						}
					}
				}
			}

			return list;
		}
	}
}

using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Workers;
using Scout.Plugins.Core.ChartStatistics;
using Scout.Plugins.Core.Client.ChartStatistics;

namespace Scout.Explorer.Modules.Charts.Controller
{
	/// <summary>
	/// Turns one start request into a task, then polls the server every 100 ms on a worker until
	/// the statistics are ready or fail. Only one request is tracked at a time.
	/// </summary>
	internal sealed class ChartStatisticsModel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChartStatisticsModel()
		{
			_workerPeriod = TimeSpan.FromMilliseconds(100);
			_worker = WorkerController.Instance.StartWorker(_workerPeriod, ProcessRequest);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Task<ChartStatisticsResult> RequestStatisticsAsync(StartChartStatisticsRequest startRequest)
		{
			// Completes any earlier pending task with an empty result before the new one replaces
			// it, so no caller waits forever.
			FinalizeRequest(null);

			// The completion source is set before StartNew is scheduled, so a worker tick that
			// finishes very quickly always finds it.
			var completionSource = new TaskCompletionSource<ChartStatisticsResult>();
			_getChartStatisticsTaskCompletionSource = completionSource;

			// The start call runs off the calling thread. If it fails or returns null, the request
			// is finalized with an empty result. A start that ends after a newer request is ignored.
			Task.Factory.StartNew(() =>
			{
				var response = Try<StartChartStatisticsResponse>(() => GetRepository()?.StartStatistics(startRequest), $"{nameof(StartChartStatisticsRequest)}: error on calling {nameof(IChartStatisticsClientRepository.StartStatistics)}");
				if (completionSource != _getChartStatisticsTaskCompletionSource)
					return;
				if (response == null)
				{
					FinalizeRequest(null);
					return;
				}

				_сhartStatisticsId = response.ChartStatisticsId;
				_worker.Start();
			});

			return completionSource.Task;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessRequest()
		{
			// A tick with no id means no request is live, so the worker is stopped.
			if (_сhartStatisticsId == null)
			{
				// Error
				FinalizeRequest(null);
				return;
			}

			var repository = GetRepository();
			if (repository == null)
			{
				// Error
				FinalizeRequest(null);
				return;
			}

			var getRequest = new GetChartStatisticsRequest(_сhartStatisticsId.Value);
			var getResponse = Try(() => repository.GetStatistics(getRequest), $"{nameof(GetChartStatisticsRequest)}: error on calling {nameof(IChartStatisticsClientRepository.GetStatistics)}");
			if (getResponse == null)
			{
				// A failed GetStatistics call ends the request with ErrorCode Unknown. This differs
				// from FinalizeRequest(null), which leaves ErrorCode null.
				FinalizeRequestOnError(ChartStatisticsErrorCode.Unknown);
				return;
			}

			switch (getResponse.Status)
			{
				// Enqueued and InProcess leave the worker running, so the next tick after 100 ms
				// polls again.
				case ChartStatisticsStatus.Enqueued:
				case ChartStatisticsStatus.InProcess:
					return;
				case ChartStatisticsStatus.Finished:
					FinalizeRequest(getResponse.Statistics);
					return;
				case ChartStatisticsStatus.Failed:
				// Unknown statuses are treated as errors. A missing server error code is reported
				// as Unknown.
				default:
					LogManager.ExceptionLog?.Error($"{nameof(GetChartStatisticsResponse)}: ChartStatistics = {_сhartStatisticsId}, ChartStatisticsStatus = {nameof(ChartStatisticsStatus.Failed)}, {nameof(GetChartStatisticsResponse.ErrorCode)} = {getResponse.ErrorCode ?? ChartStatisticsErrorCode.Unknown}, {getResponse.ErrorText}");
					FinalizeRequestOnError(getResponse.ErrorCode ?? ChartStatisticsErrorCode.Unknown);
					return;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FinalizeRequest(ChartStatistics chartStatistics)
		{
			// With a null ErrorCode, success is told apart from a cancelled or superseded request
			// only by whether ChartStatistics is null.
			var result = new ChartStatisticsResult(chartStatistics, null);
			_getChartStatisticsTaskCompletionSource?.SetResult(result);
			_getChartStatisticsTaskCompletionSource = null;
			_сhartStatisticsId = null;
			// Clearing the id before stopping means a tick already queued sees null and only
			// repeats the stop.
			_worker.Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FinalizeRequestOnError(ChartStatisticsErrorCode errorCode)
		{
			var result = new ChartStatisticsResult(null, errorCode);
			_getChartStatisticsTaskCompletionSource?.SetResult(result);
			_getChartStatisticsTaskCompletionSource = null;
			_сhartStatisticsId = null;
			_worker.Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static IChartStatisticsClientRepository GetRepository() => RepositoryController.Instance?.GetRepository<IChartStatisticsClientRepository>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static T Try<T>(Func<T> func, string onExceptionText = null) where T : class
		{
			try
			{
				return func();
			}
			catch (Exception e)
			{
				LogManager.ExceptionLog?.Exception(ErrorLevel.Fatal, onExceptionText, e);
				return null;
			}
		}

		private readonly ScoutWorker _worker;
		private readonly TimeSpan _workerPeriod;
		private TaskCompletionSource<ChartStatisticsResult> _getChartStatisticsTaskCompletionSource;

		private long? _сhartStatisticsId;
	}

	/// <summary>
	/// Exactly one of the two fields is set by the model. Both are null when a request ended
	/// without statistics or an error code.
	/// </summary>
	internal sealed class ChartStatisticsResult
	{
		public readonly ChartStatistics ChartStatistics;
		public readonly ChartStatisticsErrorCode? ErrorCode;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChartStatisticsResult(ChartStatistics chartStatistics, ChartStatisticsErrorCode? errorCode)
		{
			ChartStatistics = chartStatistics;
			ErrorCode = errorCode;
		}
	}
}

/*
 * Collects client activity events in an in-memory queue and sends them to the telemetry repository
 * in batches from a periodic worker. The whole configuration lives in one immutable ModelState
 * that is replaced atomically. UpdateSettings reads capabilities, builds a new queue and worker
 * when collection is on, and swaps them in, while a logout swaps in a disabled state.
 * ReportActivityData writes only into the queue of the current state, so events reported while
 * collection is off are dropped. After each successful settings swap, operating system details are
 * queued as an environment event.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Workers;
using Scout.Platform.ClientTelemetry;
using Scout.Platform.Library;
using Scout.Platform.Library.Collections;
using Scout.Platform.Metadata.ClientTelemetry;
using Scout.Plugins.Core.Client.Capabilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
	public sealed class ClientTelemetryModel
	{
		/// <summary>
		/// Settings, worker and queue are kept together so that one reference swap replaces all
		/// three at once, and no reader sees a worker paired with another state's queue.
		/// </summary>
		private sealed class ModelState
		{
			public readonly ClientTelemetrySettings Settings;
			public readonly ScoutWorker<RequestQueue> Worker;
			public readonly RequestQueue Queue;

			public ModelState(ClientTelemetrySettings settings, ScoutWorker<RequestQueue> worker, RequestQueue queue)
			{
				Settings = settings;
				Worker = worker;
				Queue = queue;
			}
		}

		/// <summary>
		/// FIFO shared by ReportActivityData callers and the worker's ProcessRequests; every access
		/// takes _syncObject.
		/// </summary>
		private sealed class RequestQueue
		{
			private readonly Queue<ActivityReportRequest> _queue = new Queue<ActivityReportRequest>();
			private readonly object _syncObject = new object();

			/// <summary>
			/// Извлекает заданное количество запросов из очереди или меньше, если очередь не заполнена.
			/// </summary>
			public List<ActivityReportRequest> Dequeue(int count)
			{
				lock (_syncObject)
				{
					var requests = new List<ActivityReportRequest>(count);

					// Takes items in arrival order until count is reached or the queue runs dry;
					// an empty queue gives an empty list, which ProcessRequests treats as its stop
					// signal.
					while (_queue.Count > 0 && requests.Count < count)
					{
						requests.Add(_queue.Dequeue());
					}

					return requests;
				}
			}

			/// <summary>
			/// Добавляет запрос в очередь
			/// </summary>
			public void Enqueue(string actionId, PropertyContainer properties)
			{
				// Events without an action id are ignored.
				if (string.IsNullOrEmpty(actionId))
				{
					return;
				}

				lock (_syncObject)
				{
					// The timestamp is taken at enqueue time, not at send time, and a null
					// container becomes an empty one so the DTO never gets null properties.
					_queue.Enqueue(new ActivityReportRequest(actionId, DateTime.UtcNow, properties ?? new PropertyContainer(null)));
				}
			}
		}

		private sealed class ActivityReportRequest
		{
			public readonly string ActionId;
			public readonly PropertyContainer Properties;
			public readonly DateTime TimestampUtc;

			public ActivityReportRequest(string actionId, DateTime timestampUtc, PropertyContainer properties)
			{
				ActionId = actionId;
				Properties = properties;
				TimestampUtc = timestampUtc;
			}
		}

		/// <summary>
		/// With batches of 100, a run that finds 250 queued events sends 100, 100 and 50, then
		/// stops on the empty fourth dequeue.
		/// </summary>
		private static readonly TimeSpan SendPeriod = TimeSpan.FromMinutes(1.0);
		private const int BatchSize = 100;

		private static readonly Lazy<ClientTelemetryModel> InstanceFactory = new Lazy<ClientTelemetryModel>(() => new ClientTelemetryModel());
		public static ClientTelemetryModel Instance => InstanceFactory.Value;

		private static IReadOnlyDictionary<string, string> _environmentData;

		private ClientTelemetryModel.ModelState _state;

		private ClientTelemetryModel()
		{
			// Starts disabled with no queue, so reports are dropped until UpdateSettings succeeds.
			_state = new ModelState(new ClientTelemetrySettings(false, null), null, null);
			AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutRequestedEvent;
		}

		private void OnLogoutRequestedEvent(object sender, LogoutEventArgs e)
		{
			var previous = new ModelState(new ClientTelemetrySettings(false, null), null, null);
			var current = _state;
			// Succeeds only if _state still holds the value read just before; if another thread
			// replaced it in between, nothing is reset or closed here.
			var actual = Interlocked.CompareExchange(ref _state, previous, current);

			if (current == actual && actual.Worker != null)
			{
				WorkerController.Instance.CloseWorker(actual.Worker);
			}
		}

		public Task UpdateSettingsAsync()
		{
			// UpdateSettings swallows every exception, so the returned task completes normally
			// even when settings could not be loaded.
			return Task.Factory.StartNew(UpdateSettings);
		}

		private void UpdateSettings()
		{
			var previous = _state;

			try
			{
				// Blocks on the capability request; a failure lands in the catch below and leaves
				// the previous state in place.
				var capabilityState = CapabilityModel.Instance.GetCapabilitiesAsync(ClientTelemetryMetadataView.Key).Result;
				var capability = new ClientTelemetryMetadataView(capabilityState);

				var queue = default(RequestQueue);
				var worker = default(ScoutWorker<RequestQueue>);
				var settings = new ClientTelemetrySettings(capability.CollectTelemetry ?? false, capability.Properties);
				if (settings.CollectData)
				{
					queue = new RequestQueue();
					worker = WorkerController.Instance.StartWorker(SendPeriod, ProcessRequests, queue);
				}

				var current = new ModelState(settings, worker, queue);

				// Optimistic swap that succeeds only if no other thread changed _state since it
				// was read at the start; the losing side closes the worker it created, so no extra
				// worker keeps running.
				var actual = Interlocked.CompareExchange(ref _state, current, previous);
				if (actual == previous)
				{
					// Настройки были изменены успешно
					// Закрываем предыдущий воркер
					if (previous.Worker != null)
					{
						WorkerController.Instance.CloseWorker(previous.Worker);
					}

					ReportEnvironmentData();
				}
				else
				{
					// Настройки были изменены другим потоком до нас
					// Закрываем свой воркер
					if (current.Worker != null)
					{
						WorkerController.Instance.CloseWorker(current.Worker);
					}
				}
			}
			catch (Exception)
			{
				// Если не удастся загрузить метаданные, то функция работать не будет
				// Не надо генерировать ошибку, т.к. неясно что с этим делать
			}
		}

		private static void ProcessRequests(RequestQueue queue)
		{
			try
			{
				var repository = GetRepository();
				if (repository == null)
				{
					// Without a repository the run ends and the events stay queued for the next
					// tick.
					return;
				}

				// A send that throws ends the run, and the events of that batch, already dequeued,
				// are not put back.
				for (; ; )
				{
					var requests = queue.Dequeue(BatchSize);
					if (requests.Count == 0)
					{
						// Очередь запросов пуста
						// Выходим
						return;
					}

					var batch = new List<ClientTelemetryDataDto>(requests.Count);
					foreach (var request in requests)
					{
						batch.Add(new ClientTelemetryDataDto(request.ActionId, request.TimestampUtc, request.Properties));
					}

					var batchContainer = new ClientTelemetryDataDtoCollection(new ReadOnlyList<ClientTelemetryDataDto>(batch));
					repository.ReportActivity(batchContainer);
				}
			}
			catch (Exception)
			{
				// Если не удастся отослать, то не страшно
				// Не надо генерировать ошибку, т.к. неясно что с этим делать
			}
		}

		public void ReportActivityData(string actionId, PropertyContainer properties)
		{
			// With collection off, Queue is null and the event is discarded.
			_state.Queue?.Enqueue(actionId, properties);
		}

		private void ReportEnvironmentData()
		{
			try
			{
				// Runs after every successful settings swap, so each new queue starts with an
				// environment event.
				var container = new PropertyContainerEditor(EnvironmentData);
				ReportActivityData(ClientTelemetryCoreActions.ClientEnvironment, container.ToContainer());
			}
			catch (Exception)
			{
				// Не страшно
				// Данные будут пустыми
			}
		}

		/// <summary>
		/// Not locked, so concurrent first accesses may each compute the data; the dictionary
		/// produced, even one left partly filled by a failure, is kept from then on.
		/// </summary>
		private static IReadOnlyDictionary<string, string> EnvironmentData => _environmentData ?? (_environmentData = GetEnvironmentData());

		private static IReadOnlyDictionary<string, string> GetEnvironmentData()
		{
			var result = new Dictionary<string, string>();

			try
			{
				FillInEnvironmentData(result);
				return result;
			}
			catch (Exception)
			{
				return  result;
			}
		}

		/// <summary>
		/// NoInlining keeps the System.Management types in this separate method, so a failure to
		/// load them is thrown at the call inside GetEnvironmentData's try block.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillInEnvironmentData(Dictionary<string, string> data)
		{
			var searcher = new ManagementObjectSearcher("SELECT Version,Caption FROM Win32_OperatingSystem");
			// Only the first operating system instance returned is used; with none, the values
			// below fall back to "unknown".
			var services = searcher.Get().Cast<ManagementObject>().Select(x => x).FirstOrDefault();

			data["os_caption"] = (services?.GetPropertyValue("Caption")?.ToString()) ?? "unknown";
			data["os_version"] = (services?.GetPropertyValue("Version")?.ToString()) ?? "unknown";
			data["os_is64bit"] = Environment.Is64BitOperatingSystem.ToString();
		}

		private static IClientTelemetryRepository GetRepository()
		{
			// A null result makes ProcessRequests skip its run.
			return RepositoryController.Instance.GetRepository<IClientTelemetryRepository>();
		}
	}
}

/*
 * Collects client activity events in an in-memory queue and ships them to a telemetry repository
 * in batches from a periodic background worker. UpdateSettings reads capabilities and, when
 * collection is enabled, builds a new queue and worker, then publishes settings, worker and queue
 * together as one immutable ModelState via compare-exchange; whichever side loses a race closes
 * the worker it would otherwise orphan. ReportActivityData appends to the queue of the current
 * state and does nothing while collection is off. Logout swaps in an empty state and closes the
 * worker. Operating system details are gathered once and queued after each settings swap that
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Workers;
using Scout.Platform.ClientTelemetry;
using Scout.Platform.Library;
using System.Management;
using System.Runtime.CompilerServices;
using Scout.Platform.Metadata.ClientTelemetry;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
    public sealed class ClientTelemetryModel
    {
        #region Constants

        /// <summary>
        /// Period handed to the worker that runs ProcessRequests.
        /// </summary>
        private static readonly TimeSpan SendPeriod = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Maximum items per ReportActivity call; a backlog of 250 items goes out as batches of
        /// 100, 100 and 50 within one worker run.
        /// </summary>
        private const int BatchSize = 100;

        #endregion

        #region Static

        private static readonly Lazy<ClientTelemetryModel> InstanceFactory = new Lazy<ClientTelemetryModel>(() => new ClientTelemetryModel());

        /// <summary>
        /// Cache behind EnvironmentData, filled on its first read.
        /// </summary>
        private static IReadOnlyDictionary<string, string> _environmentData;

        public static ClientTelemetryModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        #endregion

        /// <summary>
        /// Replaced as a whole and never mutated, so a reader that takes one snapshot sees a
        /// consistent settings, worker and queue triple.
        /// </summary>
        private ModelState _state;

        #region Constructor

        private ClientTelemetryModel()
        {
            // Starts disabled with no worker or queue until UpdateSettingsAsync runs.
            _state = new ModelState(new ClientTelemetrySettings(false, null), null, null);
            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutRequestedEvent;
        }

        private void OnLogoutRequestedEvent(object sender, LogoutEventArgs e)
        {
            var emptyState = new ModelState(new ClientTelemetrySettings(false, null), null, null);

            var oldState = _state;

            // The swap succeeds only if no other update replaced the state since oldState was
            // read; only then is the captured worker closed, otherwise the newer state is left in
            // place.
            var capturedState = Interlocked.CompareExchange(ref _state, emptyState, oldState);

            if (ReferenceEquals(oldState, capturedState) && capturedState.Worker != null)
            {
                WorkerController.Instance.CloseWorker(capturedState.Worker);
            }
        }

        #endregion

        #region UpdateSettingsAsync

        public Task UpdateSettingsAsync()
        {
            // Runs on a task because UpdateSettings blocks on the capability request.
            return Task.Factory.StartNew(UpdateSettings);
        }

        private void UpdateSettings()
        {
            var oldState = _state;

            try
            {
                // Blocks on the capability query; a failure here or anywhere before the swap lands
                // in the catch and leaves the current state untouched.
                var capabilityModel = Capabilities.CapabilityModel.Instance.GetCapabilitiesAsync(ClientTelemetryMetadataView.Key).Result;
                var settings = new ClientTelemetryMetadataView(capabilityModel);

                RequestQueue queue = null;
                ScoutWorker<RequestQueue> worker = null;

                // A missing CollectTelemetry value counts as disabled.
                var clientTelemetrySettings = new ClientTelemetrySettings(settings.CollectTelemetry ?? false, settings.Properties);

                if (clientTelemetrySettings.CollectData)
                {
                    queue = new RequestQueue();
                    // The worker is started before the swap so the state is complete the moment it
                    // is published.
                    worker = WorkerController.Instance.StartWorker(SendPeriod, ProcessRequests, queue);
                }

                var newState = new ModelState(clientTelemetrySettings, worker, queue);

                // Publishes newState only if _state still equals oldState; the returned value
                // tells which case happened.
                var capturedState = Interlocked.CompareExchange(ref _state, newState, oldState);

                if (ReferenceEquals(oldState, capturedState))
                {
                    if (oldState.Worker != null)
                    {
                        // The previous worker is closed only after the new state is live, so
                        // reporting never points at a closed worker's queue.
                        WorkerController.Instance.CloseWorker(oldState.Worker);
                    }

                    ReportEnvironmentData();
                }
                else if (newState.Worker != null)
                {
                    // Another update or a logout replaced the state first; this worker was never
                    // published, so it is closed here.
                    WorkerController.Instance.CloseWorker(newState.Worker);
                }
            }
            catch (Exception)
            {
                //not so important
            }
        }

        #endregion

        #region ProcessRequests

        /// <summary>
        /// Runs on the worker thread each period and drains the queue batch by batch until a
        /// dequeue comes back empty. An exception ends the run; items already taken for that batch
        /// are not put back.
        /// </summary>
        private static void ProcessRequests(RequestQueue queue)
        {
            try
            {
                var repository = GetRepository();
                if (repository == null)
                {
                    // With no repository registered, items stay queued for the next run.
                    return;
                }

                while (true)
                {
                    var requests = queue.Dequeue(BatchSize);
                    if (requests.Count == 0)
                    {
                        return;
                    }

                    var list = new List<ClientTelemetryDataDto>(requests.Count);
                    foreach (var request in requests)
                    {
                        list.Add(new ClientTelemetryDataDto(request.ActionId, request.TimestampUtc, request.Properties));
                    }

                    var dataCollection = new ClientTelemetryDataDtoCollection(new ReadOnlyList<ClientTelemetryDataDto>(list));

                    repository.ReportActivity(dataCollection);
                }
            }
            catch (Exception)
            {
                //not so important
            }
        }

        #endregion

        #region ReportActivLog

        public void ReportActivityData(string actionId, PropertyContainer properties)
        {
            // Reads _state once; while collection is off its Queue is null and the call does
            // nothing.
            _state.Queue?.Enqueue(actionId, properties);
        }

        #endregion

        #region EnvironmentData

        private void ReportEnvironmentData()
        {
            try
            {
                // Copies the cached environment values into a property container and queues them
                // as one ClientEnvironment action.
                var editor = new PropertyContainerEditor(EnvironmentData);
                ReportActivityData(ClientTelemetryCoreActions.ClientEnvironment, editor.ToContainer());
            }
            catch (Exception)
            {
                //not so important
            }
        }

        private static IReadOnlyDictionary<string, string> EnvironmentData
        {
            get
            {
                // The first read runs the WMI query; later reads return the cached dictionary.
                return _environmentData ?? (_environmentData = GetEnvironmentData());
            }
        }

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
                // Whatever keys were filled before the exception are kept, so a failure after
                // os_caption still reports it.
                return result;
            }
        }

        /// <summary>
        /// NoInlining keeps the System.Management calls in their own method, so a failure to load
        /// that assembly is raised when this method is JIT-compiled, inside GetEnvironmentData's
        /// try, rather than when the caller is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FillInEnvironmentData(Dictionary<string, string> data)
        {
            var mos = new ManagementObjectSearcher("SELECT Version,Caption FROM Win32_OperatingSystem");
            var moc = mos.Get();

            var moe = moc.Cast<ManagementObject>().Select(x => x);

            // Only the first operating system instance is read; a missing instance or property
            // becomes "unknown".
            var osInfo = moe.FirstOrDefault();

            data["os_caption"] = osInfo?.GetPropertyValue("Caption")?.ToString() ?? "unknown";
            data["os_version"] = osInfo?.GetPropertyValue("Version")?.ToString() ?? "unknown";
            // Stored as "True" or "False".
            data["os_is64bit"] = Environment.Is64BitOperatingSystem.ToString();
        }

        #endregion

        private static IClientTelemetryRepository GetRepository()
        {
            return RepositoryController.Instance.GetRepository<IClientTelemetryRepository>();
        }

        #region Nested Types

        /// <summary>
        /// Immutable snapshot swapped atomically into _state.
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

        private sealed class RequestQueue
        {
            private readonly Queue<ActivityReportRequest> _queue = new Queue<ActivityReportRequest>();
            private readonly object _syncObject = new object();

            /// <summary>
            /// Takes up to count items in FIFO order under the lock; an empty result is the signal
            /// that ends the ProcessRequests loop.
            /// </summary>
            public List<ActivityReportRequest> Dequeue(int count)
            {
                lock (_syncObject)
                {
                    var result = new List<ActivityReportRequest>(count);
                    while (_queue.Count > 0 && result.Count < count)
                    {
                        result.Add(_queue.Dequeue());
                    }

                    return result;
                }
            }

            public void Enqueue(string actionId, PropertyContainer properties)
            {
                // Null or empty action ids are dropped without queuing.
                if (String.IsNullOrEmpty(actionId))
                {
                    return;
                }

                lock (_syncObject)
                {
                    // The timestamp is taken at enqueue time in UTC, not at send time, and null
                    // properties become an empty container.
                    var item = new ActivityReportRequest(actionId, DateTime.UtcNow, properties ?? new PropertyContainer());

                    _queue.Enqueue(item);
                }
            }
        }

        private sealed class ActivityReportRequest
        {
            public readonly string ActionId;
            public readonly PropertyContainer Properties;
            public readonly DateTime TimestampUtc;

            public ActivityReportRequest(String actionId, DateTime timestampUtc, PropertyContainer properties)
            {
                ActionId = actionId;
                Properties = properties;
                TimestampUtc = timestampUtc;
            }
        }

        #endregion
    }
}

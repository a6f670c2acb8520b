/*
 * Launches server-built reports from the client, follows them until they end and hands back their
 * data through tasks, callbacks and events. RequestReport either passes small single-target
 * requests to a quick-report model or queues them for a periodic worker that starts at login. The
 * worker drains that queue and resolves culture, time zone and data source for each request. It
 * then starts the report on the server, or holds it back under a locally made id while a
 * concurrency limit is reached. The same worker polls statuses on a staged schedule, fetches and
 * deserializes final results, attaches cached render templates and completes the caller's task.
 * Scheduler calls and a snapshot of the report-type catalogue sit alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Workers;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Quickeports;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Platform.Library.Collections;
using Scout.Platform.Metadata.ClientLimitations;
using Timeout = System.Threading.Timeout;

namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Built only through Instance. The private constructor hooks login and logout, which start and
    /// stop the polling worker.
    /// </summary>
    public class ReportsModel : ModelBase
    {
        #region Instance data

        /// <summary>
        /// The true argument selects the thread-safe Lazy mode, so the constructor runs once even
        /// if several threads read Instance at the same moment.
        /// </summary>
        private static readonly Lazy<ReportsModel> InstanceFactory = new Lazy<ReportsModel>(() => new ReportsModel(), true);

        /// <summary>
        /// Sent unchanged with every ReportRequest that ConvertRequest builds.
        /// </summary>
        private static readonly ReportPriority _reportsPriority = ReportPriority.UserProcess;

        /// <summary>
        /// Формат рендеринга отчета на сервере.
        /// Используется для контроля над количеством выделенной памяти на сервере.
        /// 0 - рендерить на клиенте
        /// 1 - серверный рендеринг
        /// </summary>
        private static readonly ReportRenderFormat _serverRenderType = ReportRenderFormat.None;

        /// <summary>
        /// Guards the new-request queue, the paused list and the id mappings. It is held only for
        /// in-memory work and never around a repository call.
        /// </summary>
        private readonly object _requestQueueLock = new object();
        private readonly object _reportTemplateLock = new object();

        /// <summary>
        /// FIFO filled by RequestReport on any thread and drained by ProcessNewRequests on the
        /// worker.
        /// </summary>
        private readonly Queue<PendingReportRequestInfo> _newReportRequests;
        /// <summary>
        /// Reports started on the server and still awaiting a final status. Each is keyed by the id
        /// the caller knows: the server id, or the locally made id for a report that was paused
        /// first. An entry is removed once its result or cancellation is delivered.
        /// </summary>
        private readonly Dictionary<Guid, PendingReportInfo> _pendingReports;

        /// <summary>
        /// Requests held back while the concurrency limit was reached, kept in arrival order. The
        /// head is relaunched first as soon as fewer reports than the limit are pending.
        /// </summary>
        private readonly LinkedList<PausedReportInfo> _pausedReports;
        /// <summary>
        /// Maps each locally made id to its server id, or to null while the report is still paused.
        /// CancelReport and the status poll use it to translate between the two ids.
        /// </summary>
        private readonly Dictionary<Guid, Guid?> _pausedReportIdMappings;

        /// <summary>
        /// Added to the start time to form each pending report's deadline; the default is eight
        /// hours. Reports past their deadline are left out of status queries. Init may replace the
        /// value.
        /// </summary>
        private static TimeSpan _reportBuildTimeout = TimeSpan.FromHours(8.0);
        /// <summary>
        /// Status polling uses these three periods in turn: the first for RequestFirstStageDuration
        /// after a report starts, then the second for RequestSecondStageDuration, then the regular
        /// one. ProcessMethod makes the switches.
        /// </summary>
        private static TimeSpan _reportFirstRequestPeriod = TimeSpan.FromSeconds(3.0);
        private static TimeSpan _reportSecondRequestPeriod = TimeSpan.FromSeconds(2.0);
        private static TimeSpan _reportRegularRequestPeriod = TimeSpan.FromSeconds(3.0);

        /// <summary>
        /// Longest period a request may cover and still take the quick-report path, one limit for
        /// computed data and one for raw data. Init sets them from whole days.
        /// </summary>
        private static TimeSpan _quickComputingLimit = TimeSpan.FromDays(1);
        private static TimeSpan _quickRawDataLimit = TimeSpan.FromDays(1);

        /// <summary>
        /// When false, requests that resolve to ComputedData are sent as RawData.
        /// </summary>
        private static bool _useComputingServer = false;
        /// <summary>
        /// When true, RawDataFast starts go through StartReportParallel, and RequestReport never
        /// uses the quick-report path.
        /// </summary>
        private static bool _allowParallelChunkingReports = false;
        /// <summary>
        /// Stage lengths that ProcessMethod uses to step the polling period from the first value to
        /// the second and then to the regular one.
        /// </summary>
        private static readonly TimeSpan RequestFirstStageDuration = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan RequestSecondStageDuration = TimeSpan.FromSeconds(60);

        /// <summary>
        /// MinValue makes the first tick after login poll at once.
        /// </summary>
        private DateTime _lastReportStatusRequestTimeUtc = DateTime.MinValue;
        /// <summary>
        /// Starts at TimeSpan.Zero, so until a report is started or paused the status poll runs on
        /// every worker tick. Starting or pausing a report sets it back to the first-stage period.
        /// </summary>
        private TimeSpan _currentReportStatusRequestPeriod;
        /// <summary>
        /// Start of the current polling stage. It is reset together with the period whenever a
        /// report is started or paused.
        /// </summary>
        private DateTime _currentStageTimestampUtc = DateTime.Now;
        /// <summary>
        /// Worker tick. Each tick drains new requests and polls statuses when the current polling
        /// period has elapsed.
        /// </summary>
        private readonly TimeSpan _workerPeriod = TimeSpan.FromMilliseconds(20);
        /// <summary>
        /// Set when the capability request at login completes or fails; closed and cleared at
        /// logout.
        /// </summary>
        private ScoutWorker _worker;
        /// <summary>
        /// Replaced as a whole by UpdateReportTypeInfos. It is volatile so the worker reads the
        /// latest snapshot when it looks up a type's default data source.
        /// </summary>
        private volatile ReportTypeInfosState _reportTypeInfosState;

        private Dictionary<Guid, ReportRenderTemplate> _reportTemplates = new Dictionary<Guid, ReportRenderTemplate>();
        private readonly TimeSpan _reportTemplateExpiration = TimeSpan.FromMinutes(10.0);
        /// <summary>
        /// Render templates keyed by the report type id as a string. GetReportTemplate is the only
        /// code that reads or fills it.
        /// </summary>
        private System.Runtime.Caching.MemoryCache _reportTemplatesCache = new System.Runtime.Caching.MemoryCache("ReportTemplatesCache");

        /// <summary>
        /// Concurrency limit for server-built reports, taken from client limitations at login. Null
        /// means there is no limit.
        /// </summary>
        private int? _maxSimultaneousReports = null;
        /// <summary>
        /// Builds small single-target reports on its own slots. Its results are turned into
        /// ReportData by CreateQuickReportData, and its events are re-raised by this model.
        /// </summary>
        private readonly QuickeportModel _quickeportModel;
        /// <summary>
        /// Quick reports allowed at once. RequestReport uses the quick path only when this is above
        /// zero.
        /// </summary>
        private int? _maxSimultaneousQuickeports = null;

        public static ReportsModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// Collections are created before the handlers are hooked. If
        /// AuthorizationController.Instance is null, nothing here calls OnLogin, so no worker
        /// starts.
        /// </summary>
        private ReportsModel()
        {
            _newReportRequests = new Queue<PendingReportRequestInfo>();
            _pendingReports = new Dictionary<Guid, PendingReportInfo>();

            _pausedReports = new LinkedList<PausedReportInfo>();
            _pausedReportIdMappings = new Dictionary<Guid, Guid?>();

            AuthorizationController authController = AuthorizationController.Instance;
            if (authController != null)
            {
                authController.LoginSucceededEvent += OnLogin;
                authController.LogoutRequestedEvent += OnLogout;
            }

            // The quick model gets CreateQuickReportData to build its ReportData and forwards its
            // start and finish through the two handlers below.
            _quickeportModel = new QuickeportModel(CreateQuickReportData);
            _quickeportModel.ReportEnqueued += OnQuickeportEnqueued;
            _quickeportModel.ReportFinished += OnQuickeportFinished;
        }

        /// <summary>
        /// Counts only started reports that are awaiting results, including relaunched paused ones.
        /// Queued and still-paused requests are not counted.
        /// </summary>
        public int PendingReportCount { get { return _pendingReports.Count; } }

        public event EventHandler<ReportWizardRequestEventArgs> ReportWizardRequested;
        /// <summary>
        /// Raises ReportWizardRequested synchronously on the caller's thread. It does nothing when
        /// there are no subscribers.
        /// </summary>
        public void RequestWizard(ReportWizardRequest request)
        {
            ReportWizardRequested?.Invoke(this, new ReportWizardRequestEventArgs(request));
        }

        public bool AllowParallelChunkingReports => _allowParallelChunkingReports;
        #endregion

        #region Init from server

        /// <summary>
        /// Sets static values shared by every use of the model, and they affect only requests
        /// handled after the call. A null argument keeps the current value. Day counts become
        /// whole-day spans: quickRawDataDays 2 gives a 48-hour raw-data limit.
        /// </summary>
        public static void Init(bool useComputingServer, TimeSpan? pollingPeriodFirst, TimeSpan? pollingPeriodSecond, TimeSpan? pollingPeriodRegular, TimeSpan? buildTimeout, int? quickRawDataDays, int? quickComputingDays, bool allowParallelChunkingReportsServer)
        {
            _reportBuildTimeout = buildTimeout ?? _reportBuildTimeout;
            _reportFirstRequestPeriod = pollingPeriodFirst ?? _reportFirstRequestPeriod;
            _reportSecondRequestPeriod = pollingPeriodSecond ?? _reportSecondRequestPeriod;
            _reportRegularRequestPeriod = pollingPeriodRegular ?? _reportRegularRequestPeriod;
            _quickRawDataLimit = quickRawDataDays.HasValue ? TimeSpan.FromDays(quickRawDataDays.Value) : _quickRawDataLimit;
            _quickComputingLimit = quickComputingDays.HasValue ? TimeSpan.FromDays(quickComputingDays.Value) : _quickComputingLimit;
            _useComputingServer = useComputingServer;

            _allowParallelChunkingReports = allowParallelChunkingReportsServer;
        }

        /// <summary>
        /// As above, leaving parallel chunked requests as they are (off unless a caller allowed them).
        /// </summary>
        public static void Init(bool useComputingServer, TimeSpan? pollingPeriodFirst, TimeSpan? pollingPeriodSecond, TimeSpan? pollingPeriodRegular, TimeSpan? buildTimeout, int? quickRawDataDays, int? quickComputingDays)
        {
            // Passes the current chunking flag back in, so this overload never changes it.
            Init(useComputingServer, pollingPeriodFirst, pollingPeriodSecond, pollingPeriodRegular, buildTimeout, quickRawDataDays, quickComputingDays, _allowParallelChunkingReports);
        }

        #endregion

        #region Report Scheduler


        /// <summary>
        /// The background lambda returns the repository's task list. It returns null when no
        /// scheduler repository is registered, or when the call throws, after the exception has
        /// gone to ExceptionPolicy.
        /// </summary>
        public void RequestReportTasks(Action<ScheduledReportTaskDtoCollectionV2> callback)
        {
            new AsyncWorker<ScheduledReportTaskDtoCollectionV2>(
                () =>
                {
                    try
                    {
                        return GetReportsSchedulerRepository()?.GetScheduledReportTasks();
                    }
                    catch (Exception e)
                    {
                        ExceptionPolicy.Instance?.HandleException(e);
                        return null;
                    }
                }, true
            ).GetResult(callback);
        }

        /// <summary>
        /// The virtual and the regular create differ only in the repository method they call. Each
        /// lambda yields null when no scheduler repository is registered.
        /// </summary>
        public void RequestAddVirtualReportTask(ScheduledReportCreateTaskRequestV2 task, Action<ObjectOperations.ObjectIdResponse> callback)
        {
            AsyncMethodExecute(
                () => GetReportsSchedulerRepository()?.CreateVirtualScheduledReportTask(task), callback);
        }

        public void RequestAddReportTask(ScheduledReportCreateTaskRequestV2 task, Action<ObjectOperations.ObjectIdResponse> callback)
        {
            AsyncMethodExecute(
               () => GetReportsSchedulerRepository()?.CreateScheduledReportTask(task), callback);
        }

        public void RequestUpdateReportTask(ScheduledReportUpdateTaskRequestV2 task, Action<ObjectOperations.ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(
               () => GetReportsSchedulerRepository()?.UpdateScheduledReportTask(task), callback);
        }

        /// <summary>
        /// All listed ids go into one ObjectIdsRequest, so the whole batch is deleted in a single
        /// call.
        /// </summary>
        public void RequestDeleteReportTasks(int[] reportTaskIds, Action<ObjectOperations.ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(
               () => GetReportsSchedulerRepository()?.DeleteReportTasks(new ObjectOperations.ObjectIdsRequest(reportTaskIds)), callback);
        }

        #endregion

        #region Report requests

        /// <summary>
        /// Cancels on a background task. A report that is still paused is removed locally, and the
        /// server is never contacted. A paused report already taken for launch is cancelled by its
        /// mapped server id; any other id is sent as it is. Process handles exceptions, so the
        /// returned task does not fault from them.
        /// </summary>
        public Task CancelReport(Guid reportId)
        {
            return Process(
                () =>
                {
                    Guid? serverReportId;
                    lock (_requestQueueLock)
                    {
                        // try to cancel queued report
                        if (_pausedReportIdMappings.TryGetValue(reportId, out serverReportId))
                        {
                            LinkedListNode<PausedReportInfo> node = _pausedReports.First;
                            // The null check ends the walk after the last node.
                            while (node?.Value != null)
                            {
                                if (node.Value.FakedReportId == reportId)
                                {
                                    _pausedReportIdMappings.Remove(reportId);
                                    _pausedReports.Remove(node);
                                    return;
                                }
                                node = node.Next;
                            }
                        }
                    }

                    IReportsClientRepository repository = GetReportsRepository();
                    if (repository == null) { return; }

                    // With no mapping, serverReportId is null, and the id is passed on as a server
                    // id.
                    repository.CancelReport(serverReportId ?? reportId);
                });
        }

        /// <summary>
        /// Same local-first cancellation as CancelReport. The server request also carries the
        /// report type id in a ReportCancellationRequest2.
        /// </summary>
        public Task CancelReport2(Guid reportId, Guid reportTypeId)
        {
            return Process(
                () =>
                {
                    Guid? serverReportId;
                    lock (_requestQueueLock)
                    {
                        // try to cancel queued report
                        if (_pausedReportIdMappings.TryGetValue(reportId, out serverReportId))
                        {
                            LinkedListNode<PausedReportInfo> node = _pausedReports.First;
                            while (node?.Value != null)
                            {
                                if (node.Value.FakedReportId == reportId)
                                {
                                    _pausedReportIdMappings.Remove(reportId);
                                    _pausedReports.Remove(node);
                                    return;
                                }
                                node = node.Next;
                            }
                        }
                    }

                    IReportsClientRepository repository = GetReportsRepository();
                    if (repository == null) { return; }

                    repository.CancelReport2(new ReportCancellationRequest2(serverReportId ?? reportId, reportTypeId));
                });
        }

        /// <summary>
        /// Shorthand that opens the report module when the report starts and does not display it
        /// automatically when it finishes.
        /// </summary>
        public Task<ReportData> RequestReport(ReportRequestInfo reportRequest, Action<ReportResponse> startCallback = null)
        {
            return RequestReport(reportRequest, true, false, startCallback);
        }

        /// <summary>
        /// Never waits on the server. On the queued path the task completes later with the
        /// ReportData, or with null if the start fails or no user is logged in. The quick path is
        /// tried only when the quick-report limit is positive, parallel chunking is off and
        /// IsQuickeport accepts the request.
        /// </summary>
        public Task<ReportData> RequestReport(ReportRequestInfo reportRequest, bool openReportModuleOnReportStarted, bool autoDisplayOnReportFinished, Action<ReportResponse> startCallback = null)
        {
            TaskCompletionSource<ReportData> task = new TaskCompletionSource<ReportData>();
            // Read once, so every check below uses one value even if the login continuation
            // replaces the field meanwhile.
            var maxSimultaneousQuickeports = _maxSimultaneousQuickeports;
            if (maxSimultaneousQuickeports.HasValue 
                && maxSimultaneousQuickeports.Value > 0
                && !_allowParallelChunkingReports
                && IsQuickeport(reportRequest)
                && _quickeportModel.TryRequestReport(
                    reportRequest, ConvertRequest(reportRequest),
                    openReportModuleOnReportStarted, autoDisplayOnReportFinished, task, startCallback))
            {
                return task.Task;
            }

            lock (_requestQueueLock)
            {
                // The worker picks this up on its next tick; nothing here touches the server.
                _newReportRequests.Enqueue(
                    new PendingReportRequestInfo(reportRequest, openReportModuleOnReportStarted,
                        autoDisplayOnReportFinished, task, startCallback));
            }

            return task.Task;
        }

        /// <summary>
        /// Accepts only single-target MovementAndParkings or FuelingAndDefueling requests whose
        /// period fits the quick limit of their data source. ComputedData uses the computing limit.
        /// Every other source, including none at all, uses the raw-data limit.
        /// </summary>
        private bool IsQuickeport(ReportRequestInfo request)
        {
            if (request == null) { return false; }

            var period = request.Period;
            // Rejects a period that runs into a later calendar day unless it ends exactly at
            // midnight. For example, 08:00 to 00:00 the next day passes this check, while 08:00 to
            // 00:30 the next day fails. A multi-day period ending at midnight still has to pass
            // the duration limit below.
            if (period.Begin.Date < period.End.Date
                && (period.End.TimeOfDay > TimeSpan.Zero))
            {
                return false;
            }

            var dataSourceType = request.DataSourceType;
            if (dataSourceType == ClientReportDataSource.ComputedData)
            {
                // Needs exactly one target id. A null target collection or id array fails, because
                // a null length never equals 1.
                if (request.Period.Duration <= _quickComputingLimit
                    && request.ReportTargets?.TargetIds?.Length == 1)
                {
                    if (request.ReportTypeId == CoreReportId.MovementAndParkings
                        || request.ReportTypeId == CoreReportId.FuelingAndDefueling)
                    {
                        return true;
                    }
                }

                return false;
            }

            if (request.Period.Duration <= _quickRawDataLimit)
            {
                if (request.ReportTargets?.TargetIds?.Length == 1)
                {
                    if (request.ReportTypeId == CoreReportId.MovementAndParkings
                        || request.ReportTypeId == CoreReportId.FuelingAndDefueling)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Re-raises the quick model's start in both event forms, old form first, so subscribers
        /// see quick and normal reports the same way.
        /// </summary>
        private void OnQuickeportEnqueued(object sender, ReportResponseEventArgs2 e)
        {
            if (e == null) { return; }
            ReportEnqueued?.Invoke(this, new ReportResponseEventArgs(e.Request, e.StartResponse, e.OpenReportModuleOnReportStarted, e.AutoDisplayOnReportfinished));
            ReportEnqueued2?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the new form before the old one, the same order ProcessPendingReports uses.
        /// </summary>
        private void OnQuickeportFinished(object sender, ReportDataEventArgs2 e)
        {
            if (e == null) { return; }
            ReportFinished2?.Invoke(this, e);
            ReportFinished?.Invoke(this, new ReportDataEventArgs(e.ReportId, e.Request, e.Data));
        }

        /// <summary>
        /// Factory handed to the quick model. It returns null when the DTO or the repository is
        /// missing. The report body and template are read only for Finished or PartialFinished. A
        /// deserialization failure is logged and leaves the report null, while status and errors
        /// are still returned. No server-rendered output is attached.
        /// </summary>
        private ReportData CreateQuickReportData(Guid reportId, ReportDataDto reportDataDto, Guid reportTypeId)
        {
            if (reportDataDto == null) { return null; }

            var repository = GetReportsRepository();
            if (repository == null) { return null; }

            IReport report = null;
            ReportRenderTemplate reportTemplate = null;
            if (reportDataDto.Status == ReportStatus.Finished
                || reportDataDto.Status == ReportStatus.PartialFinished)
            {
                try { report = ReadReport(reportDataDto.Report, reportDataDto.ReportTypeId); }
                catch (Exception exc) { LogManager.ExceptionLog?.ErrorException(exc); }

                reportTemplate = GetReportTemplate(reportTypeId);
            }

            return new ReportData(reportId, reportTypeId, reportDataDto.Status,
                reportDataDto.ErrorCode, reportDataDto.ErrorText, ConvertTargetErrors(reportDataDto.TargetErrors), report, null, reportTemplate);
        }

        /// <summary>
        /// Loads client limitations asynchronously and does the setup in the continuation: limits,
        /// quick model, worker and two prefetched templates. A capability task that did not run to
        /// completion is passed to the view as null, and its result is not read.
        /// </summary>
        public void OnLogin(object sender, EventArgs e)
        {
            int? maxSimultaneousQuickeports = null;
            int? maxSimultaneousReports = null;

            try
            {
               CapabilityModel.Instance.GetCapabilitiesAsync(ClientLimitationMetadataView.Key).ContinueWith(
                   task =>
                   {
                       ClientLimitationMetadataView clientLimitationMetadataView = new ClientLimitationMetadataView(task?.Status == TaskStatus.RanToCompletion ? task.Result : null);

                       // Anything but true leaves both limits null, which means unlimited.
                       if (clientLimitationMetadataView.UseClientLimitations == true)
                       {
                           maxSimultaneousQuickeports = clientLimitationMetadataView.MaxSimultaneousQuickeports;
                           // Non-positive limits become null: 0 turns into null, 4 stays 4. The
                           // comparison is false for null, so null stays null.
                           maxSimultaneousQuickeports = maxSimultaneousQuickeports > 0 ? maxSimultaneousQuickeports : null;

                           maxSimultaneousReports = clientLimitationMetadataView.MaxSimultaneousReports;
                           maxSimultaneousReports = maxSimultaneousReports > 0 ? maxSimultaneousReports : null;
                       }

                       _maxSimultaneousReports = maxSimultaneousReports;
                       _maxSimultaneousQuickeports = maxSimultaneousQuickeports;
                       // The quick model starts only with a positive limit; otherwise
                       // RequestReport never takes the quick path.
                       if (maxSimultaneousQuickeports > 0)
                       {
                           _quickeportModel.Start(maxSimultaneousQuickeports.Value);
                       }
                       // The worker starts after the limits are stored, so its first tick already
                       // sees them.
                       _worker = WorkerController.Instance?.StartWorker(_workerPeriod, ProcessMethod);

                       // Warms the template cache for the two report types the quick path can
                       // build.
                       GetReportTemplate(CoreReportId.MovementAndParkings); 
                       GetReportTemplate(CoreReportId.FuelingAndDefueling);
                   });
            }
            catch (Exception)
            {
                maxSimultaneousQuickeports = null;
                maxSimultaneousReports = null;
                _maxSimultaneousReports = 0;
                _maxSimultaneousQuickeports = 0;
                _worker = WorkerController.Instance?.StartWorker(_workerPeriod, ProcessMethod);
            }
        }

        /// <summary>
        /// Stops polling and the quick model. Queued, paused and pending reports stay in memory.
        /// </summary>
        public void OnLogout(object sender, EventArgs e)
        {
            WorkerController.Instance?.CloseWorker(_worker);
            _worker = null;
            _quickeportModel.Stop();
        }

        /// <summary>
        /// One worker tick. New requests are launched on every tick, but statuses are polled only
        /// once the current period has elapsed, and each poll may move to the next stage. With
        /// default periods, a report started at t=0 is polled about every 3 s. The first poll at or
        /// after 10 s switches to 2 s polling. The first poll at least 60 s after that switch moves
        /// to the regular period.
        /// </summary>
        private void ProcessMethod()
        {
            // Taken once, so the whole drain uses one limit.
            int? maxSimultaneousReports = _maxSimultaneousReports;

            ProcessNewRequests(maxSimultaneousReports);

            DateTime nowUtc = DateTime.UtcNow;
            if (nowUtc - _lastReportStatusRequestTimeUtc >= _currentReportStatusRequestPeriod)
            {
                ProcessPendingReports();
                _lastReportStatusRequestTimeUtc = nowUtc;

                if (_currentReportStatusRequestPeriod == _reportFirstRequestPeriod
                    && nowUtc - _currentStageTimestampUtc >= RequestFirstStageDuration)
                {
                    _currentReportStatusRequestPeriod = _reportSecondRequestPeriod;
                    _currentStageTimestampUtc = nowUtc;
                }

                if (_currentReportStatusRequestPeriod == _reportSecondRequestPeriod
                    && nowUtc - _currentStageTimestampUtc >= RequestSecondStageDuration)
                {
                    _currentReportStatusRequestPeriod = _reportRegularRequestPeriod;
                    _currentStageTimestampUtc = nowUtc;
                }
            }
        }

        /// <summary>
        /// Drains work until none is left. While a slot is free, paused reports take precedence
        /// over new requests. Each item is resolved into a complete request and then either paused
        /// under a local id or started on the server and added to _pendingReports. If no user is
        /// logged in, the item just taken gets a null result and the rest stay queued.
        /// </summary>
        private void ProcessNewRequests(int? maxSimultaneousReports)
        {
            while (true)
            {
                PendingReportRequestInfo pendingReport;
                PausedReportInfo fakeReportInfo = null;

                lock (_requestQueueLock)
                {
                    // A paused report is taken only while fewer reports than the limit are
                    // pending. With no limit, paused reports are simply taken first.
                    if (_pausedReports.Count > 0 && (maxSimultaneousReports == null || _pendingReports.Count < maxSimultaneousReports.Value))
                    {
                        // launch paused report
                        fakeReportInfo = _pausedReports.First.Value;
                        pendingReport = fakeReportInfo.PendingReportRequestInfo;
                        _pausedReports.RemoveFirst();
                    }
                    else if (_newReportRequests.Count > 0)
                    {
                        // launch newly requested report
                        pendingReport = _newReportRequests.Dequeue();
                    }
                    else
                    {
                        // nothing to process
                        break;
                    }

                    // Skips a dequeued entry that has no request. The continue leaves the lock,
                    // and the loop takes the next item.
                    if (pendingReport?.RequestInfo == null && fakeReportInfo == null) { continue; }
                }

                ReportRequestInfo request = pendingReport?.RequestInfo;

                UserInfo currentUser = ScoutServerConnection.Instance.CurrentUser;
                if (currentUser == null)
                {
                    pendingReport.TaskCompletionSource?.SetResult(null);
                    return;
                }

                // A paused report carries the request that was resolved when it was paused, so
                // only new requests go through the resolution below.
                ReportRequestInfo repeatRequest = fakeReportInfo?.Request;
                if (repeatRequest == null)
                {
                    DateTimeRange period = request.Period;
                    // DeviceMessages requests are cut to their first two days. A five-day period
                    // keeps its begin and ends 48 hours after it.
                    if (request.ReportTypeId == CoreReportId.DeviceMessages)
                    {
                        if (period.Duration > TimeSpan.FromDays(2.0))
                        {
                            period = request.Period;
                            DateTime begin = period.Begin;
                            period = request.Period;
                            DateTime end = period.Begin;
                            period = new DateTimeRange(begin, end.AddDays(2.0));
                        }
                    }

                    // The per-request culture, UI culture and time zone replace the user's
                    // settings only when they are non-empty.
                    string cultureName = !string.IsNullOrEmpty(request.CustomCultureName) ? request.CustomCultureName : currentUser.CultureName;
                    string uiCultureName = !string.IsNullOrEmpty(request.CustomUiCultureName) ? request.CustomUiCultureName : currentUser.UiCultureName;
                    string timezoneOlsonId = !string.IsNullOrEmpty(request.CustomTimezoneOlsonId) ? request.CustomTimezoneOlsonId : currentUser.TimeZoneOlsonId;

                    // An explicit non-Unknown data source wins. Otherwise the type's default from
                    // the catalogue snapshot is used, and failing that the value stays Unknown.
                    ClientReportDataSource dataSourceType = ClientReportDataSource.Unknown;
                    if (request.DataSourceType.HasValue && request.DataSourceType != ClientReportDataSource.Unknown)
                    {
                        dataSourceType = request.DataSourceType.Value;
                    }
                    else
                    {
                        ReportTypeInfosState state = _reportTypeInfosState;
                        if (state?.Types != null && state.Types.TryGetValue(request.ReportTypeId, out ReportTypeInfo typeInfo)
                            && typeInfo != null)
                        {
                            dataSourceType = typeInfo.DataSourceType;
                        }
                    }

                    // Without a computing server, computed-data requests fall back to raw data.
                    if (!_useComputingServer && dataSourceType == ClientReportDataSource.ComputedData)
                    {
                        dataSourceType = ClientReportDataSource.RawData;
                    }

                    repeatRequest = new ReportRequestInfo(request.ReportTypeId, period, request.ReportTargets, request.ReportSettings, request.ReportColumns, dataSourceType, cultureName, uiCultureName, timezoneOlsonId);
                }

                // Limit reached, so the request is kept locally under a fresh id and the caller is
                // told it is Enqueued. Polling is reset to its first stage, as for a real start.
                if (maxSimultaneousReports != null
                    && _pendingReports.Count >= maxSimultaneousReports.Value)
                {
                    // pause report launch
                    fakeReportInfo = new PausedReportInfo(Guid.NewGuid(), pendingReport, repeatRequest);
                    lock (_requestQueueLock)
                    {
                        _pausedReports.AddLast(fakeReportInfo);
                        // Stays null until the relaunch records the server id.
                        _pausedReportIdMappings[fakeReportInfo.FakedReportId] = null;
                    }

                    StartFakeReport(DateTimeHelper.Now, fakeReportInfo,
                        pendingReport.OpenReportModuleOnReportStarted,
                        pendingReport.AutoDisplayOnReportFinished,
                        pendingReport.StartCallback);

                    this._currentReportStatusRequestPeriod = _reportFirstRequestPeriod;
                    this._currentStageTimestampUtc = DateTime.UtcNow;
                }
                else
                {
                    // Tells StartNewReport that the caller already got an Enqueued notice for the
                    // local id, so a success must not be announced a second time.
                    bool startWasFaked = fakeReportInfo != null;
                    ReportResponse startResponse = StartNewReport(
                        repeatRequest,
                        pendingReport.OpenReportModuleOnReportStarted,
                        pendingReport.AutoDisplayOnReportFinished,
                        pendingReport.StartCallback,
                        startWasFaked
                    );
                    // No server id means the start failed. It is logged and the caller's task
                    // completes with null.
                    if (startResponse?.ReportId == null)
                    {
                        LogManager.DebugLog.Debug(
                            $"Не удалось запустить построение отчета: [type: {request.ReportTypeId}, period: {request.Period}]" +
                            $"причина:  errorCode: {startResponse?.ErrorCode} " +
                            $"errorText : {startResponse?.ErrorText}");
                        pendingReport.TaskCompletionSource?.SetResult(null);
                    }
                    else
                    {
                        // For a relaunched paused report the mapping is filled in, and the
                        // dictionary key becomes the local id, since that is the id the caller and
                        // the events know.
                        Guid reportId = startResponse.ReportId.Value;
                        if (fakeReportInfo != null)
                        {
                            lock (_requestQueueLock)
                            {
                                _pausedReportIdMappings[fakeReportInfo.FakedReportId] = reportId;
                                reportId = fakeReportInfo.FakedReportId;
                            }
                        }

                        DateTime now = DateTime.UtcNow;
                        // Deadline for polling, for example eight hours after the start with the
                        // default timeout.
                        DateTime endTime = now + _reportBuildTimeout;

                        // Enqueued from the server is stored as Processing, the status announced
                        // for the start. The first poll that returns Processing therefore raises
                        // no change event.
                        PendingReportInfo pendingReportInfo =
                            new PendingReportInfo(
                                startResponse.ReportId.Value,
                                now,
                                endTime,
                                repeatRequest,
                                startResponse.Status == ReportStatus.Enqueued ? ReportStatus.Processing : startResponse.Status,
                                pendingReport.TaskCompletionSource);

                        _pendingReports[reportId] = pendingReportInfo;

                        // Back to fast polling, so a new report's status is checked soon.
                        this._currentReportStatusRequestPeriod = _reportFirstRequestPeriod;
                        this._currentStageTimestampUtc = DateTime.UtcNow;

                        // The local report was announced as Enqueued; this announces its move to
                        // Processing under the same local id.
                        if (startWasFaked)
                        {
                            ReportStatusChanged?.Invoke(this, new ReportStatusChangedEventArgs(reportId, ReportStatus.Enqueued, ReportStatus.Processing));
                            ReportStatusChanged2?.Invoke(this, new ReportStatusChangedEventArgs2(DateTimeHelper.Now, reportId, ReportStatus.Enqueued, ReportStatus.Processing));
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Announces a paused report as if the server had enqueued it. The callback and both
        /// ReportEnqueued events get a response with the local id and Enqueued status, so callers
        /// can show or cancel it before any server id exists.
        /// </summary>
        private void StartFakeReport(DateTime timestamp, PausedReportInfo pausedReportInfo, bool openReportModuleOnReportStarted, bool autoDisplayOnReportFinished, Action<ReportResponse> startCallback)
        {
            ReportResponse fakeStartResposne = new ReportResponse(pausedReportInfo.FakedReportId, ReportStatus.Enqueued);
            if (startCallback != null) { startCallback.Invoke(fakeStartResposne); }

            ReportEnqueued?.Invoke(this, new ReportResponseEventArgs(
                pausedReportInfo.Request, fakeStartResposne,
                openReportModuleOnReportStarted, autoDisplayOnReportFinished));

            ReportEnqueued2?.Invoke(this, new ReportResponseEventArgs2(
                timestamp, pausedReportInfo.Request, fakeStartResposne,
                openReportModuleOnReportStarted, autoDisplayOnReportFinished));
        }

        /// <summary>
        /// One polling round. Under the lock it collects the server ids to query, translates the
        /// local ids of relaunched reports and skips reports past their deadline; then it asks the
        /// server for all statuses in one call. Each answer is mapped back to its local key and any
        /// status change is announced. Every status other than Enqueued, Processing or NotStarted
        /// ends the report: its result is delivered and the entry removed.
        /// </summary>
        private void ProcessPendingReports()
        {
            IReportsClientRepository repository = GetReportsRepository();
            if (repository == null) { return; }

            DateTime nowUtc = DateTime.UtcNow;

            List<Guid> reportIdsToProcess = new List<Guid>(this._pendingReports.Count);
            Dictionary<Guid, Guid> mappedIds = new Dictionary<Guid, Guid>();
            lock (_requestQueueLock)
            {
                foreach (var kvp in this._pendingReports)
                {
                    Guid reportId = kvp.Key;

                    // skip empty values
                    if (kvp.Value == null) { continue; }

                    Guid? mappedId;
                    if (_pausedReportIdMappings.TryGetValue(reportId, out mappedId))
                    {
                        // A report still paused has no server id to ask about yet.
                        if (!mappedId.HasValue) { continue; } // skip until mapping is ready

                        // Records the reverse direction, server id to local id, so the answers can
                        // be matched back.
                        mappedIds[mappedId.Value] = reportId;
                        reportId = mappedId.Value;
                    }

                    // Reports whose ReportTimeoutTimeUtc has passed are left out of the query.
                    if (nowUtc <= kvp.Value.ReportTimeoutTimeUtc) { reportIdsToProcess.Add(reportId); }
                }
            }

            if (reportIdsToProcess.Count == 0) { return; }

            ReportStatusCollectionResponse statusCollection = repository.GetReportsStatuses(new ObjectOperations.ObjectGuidsRequest(reportIdsToProcess.ToArray()));
            if (statusCollection?.Statuses == null) { return; }

            foreach (ReportStatusResponse response in statusCollection.Statuses)
            {
                if (response == null) { continue; }

                ReportStatus status = response.Status;
                Guid reportId = response.ReportId;
                // The server id is kept for fetching data, while reportId becomes the local key.
                Guid serverReportId = response.ReportId;

                Guid mappedReportId;
                if (mappedIds.TryGetValue(response.ReportId, out mappedReportId))
                {
                    reportId = mappedReportId;
                }

                PendingReportInfo info;
                if (!_pendingReports.TryGetValue(reportId, out info)) { continue; }
                if (info?.RequestInfo == null) { continue; }
                ReportRequestInfo requestInfo = info.RequestInfo;

                // ChangeStatus builds a new record because the fields are readonly. The events
                // take the old status from info, which was read before the replacement.
                if (status != info.Status)
                {
                    this._pendingReports[reportId] = info.ChangeStatus(status);
                    ReportStatusChanged?.Invoke(this, new ReportStatusChangedEventArgs(reportId, info.Status, status));
                    ReportStatusChanged2?.Invoke(this, new ReportStatusChangedEventArgs2(DateTimeHelper.Now, reportId, info.Status, status));
                }

                // Still in progress, so the report stays pending for the next round.
                if (status == ReportStatus.Enqueued
                    || status == ReportStatus.Processing
                    || status == ReportStatus.NotStarted)
                {
                    continue;
                }

                // A cancelled result carries only the id, type and status; no data is fetched.
                if (status == ReportStatus.Cancelled)
                {
                    // отчет был отменен

                    ReportData result = new ReportData(
                        reportId,
                        requestInfo.ReportTypeId,
                        status,
                        null,
                        null, null, null, null, null
                    );

                    // Each completion follows the same order: ReportFinished2, then the task
                    // result, then ReportFinished.
                    ReportFinished2?.Invoke(this, new ReportDataEventArgs2(
                        timestamp: DateTimeHelper.Now,
                        reportId: reportId,
                        request: info.RequestInfo,
                        data: result
                    ));
                    info.TaskCompletionSource?.SetResult(result);

                    ReportFinished?.Invoke(this, new ReportDataEventArgs(
                        reportId: reportId,
                        request: info.RequestInfo,
                        data: result
                    ));

                    // Removing the mapping does nothing for reports started directly, which never
                    // had one.
                    lock (_requestQueueLock) { _pausedReportIdMappings.Remove(reportId); }
                    _pendingReports.Remove(reportId);
                    continue;
                }

                // Ok, let's report about the request completion

                ReportDataDto responseData = repository.GetReportData(serverReportId);
                // No data for a final status: completion is announced with null data and the task
                // gets null.
                if (responseData == null)
                {
                    ReportFinished2?.Invoke(this, new ReportDataEventArgs2(
                        timestamp: DateTimeHelper.Now,
                        reportId: reportId,
                        request: info.RequestInfo,
                        data: null
                    ));
                    info.TaskCompletionSource?.SetResult(null);

                    ReportFinished?.Invoke(this, new ReportDataEventArgs(
                        reportId: reportId,
                        request: info.RequestInfo,
                        data: null
                    ));

                    lock (_requestQueueLock) { _pausedReportIdMappings.Remove(reportId); }
                    _pendingReports.Remove(reportId);
                    continue;
                }

                // A deserialization failure is logged and leaves the report null, but the status
                // and errors still reach the caller.
                IReport report = null;
                try { report = ReadReport(responseData.Report, responseData.ReportTypeId); }
                catch (Exception exc) { LogManager.ExceptionLog.ErrorException(exc); }

                ReportRenderTemplate reportTemplate = null;
                ReportRenderResponse reportRender = null;
                // Rendering extras come only with Finished or PartialFinished. With client
                // rendering (None) the template is attached. With Complete, a raw report reuses
                // its bytes and any other report fetches the server's rendered output.
                if (responseData.Status == ReportStatus.Finished || responseData.Status == ReportStatus.PartialFinished)
                {
                    if (_serverRenderType == ReportRenderFormat.Complete)
                    {
                        if (report is IRawReport raw) { reportRender = new ReportRenderResponse(raw.Data); }
                        else { reportRender = repository.GetRenderedReport(response.ReportId); }
                    }

                    if (_serverRenderType == ReportRenderFormat.None)
                    {
                        reportTemplate = GetReportTemplate(info.RequestInfo.ReportTypeId);
                    }
                }

                ReportData resultData = new ReportData(
                    reportId,
                    info.RequestInfo.ReportTypeId,
                    responseData.Status,
                    responseData.ErrorCode,
                    responseData.ErrorText,
                    ConvertTargetErrors(responseData.TargetErrors),
                    report,
                    reportRender,
                    reportTemplate
                );

                ReportFinished2?.Invoke(this, new ReportDataEventArgs2(
                    timestamp: DateTimeHelper.Now,
                    reportId: reportId,
                    request: info.RequestInfo,
                    data: resultData
                ));
                info.TaskCompletionSource?.SetResult(resultData);

                ReportFinished?.Invoke(this, new ReportDataEventArgs(
                    reportId: reportId,
                    request: info.RequestInfo,
                    data: resultData
                ));

                lock (_requestQueueLock) { _pausedReportIdMappings.Remove(reportId); }
                _pendingReports.Remove(reportId);
            }
        }

        /// <summary>
        /// A null type id or an empty payload gives null. A type without a serializer gets its
        /// bytes wrapped unparsed in RawReport; otherwise the serializer's reader decodes them. A
        /// null payload is not rejected here. Callers catch what this throws.
        /// </summary>
        private static IReport ReadReport(byte[] reportData, Guid? reportTypeId)
        {
            if (reportTypeId == null) { return null; }
            if (reportData != null && reportData.Length == 0) { return null; }

            IReportSerializer serializer = ReportSerializationController.Instance.GetSerializer(reportTypeId.Value);
            if (serializer == null) { return new RawReport { Data = reportData }; }

            ICustomReader<IReport> reader = serializer.GetReportReader();
            if (reader == null) { return null; }

            return CustomSerializer.Instance?.Deserialize(reader, reportData);
        }

        /// <summary>
        /// Makes at most three start attempts and repeats only on Error with InternalError or
        /// Unknown; any other status ends the loop. A null repository answer becomes InternalError
        /// and is retried. For example, InternalError, InternalError, then Processing succeeds on
        /// the third attempt. Returns null only when no repository is registered.
        /// </summary>
        private ReportResponse StartNewReport(ReportRequestInfo request, bool openReportModuleOnReportStarted, bool autoDisplayOnReportFinished, Action<ReportResponse> startCallback, bool startWasFaked)
        {
            IReportsClientRepository repository = GetReportsRepository();
            if (repository == null) { return null; }

            ReportRequest repeatRequest = ConvertRequest(request);
            int tryCount = 0;
            ReportResponse response = null;
            while (tryCount < 3)
            {
                DateTime timestamp = DateTimeHelper.Now;

                // The parallel start is used only when it is enabled and the resolved source is
                // RawDataFast.
                if (_allowParallelChunkingReports
                    && request.DataSourceType == ClientReportDataSource.RawDataFast)
                {
                    response = repository.StartReportParallel(repeatRequest) ?? 
                        new ReportResponse(null, ReportStatus.Error, ReportErrorCode.InternalError);
                }
                else
                {
                    response = repository.StartReport(repeatRequest) ?? 
                        new ReportResponse(null, ReportStatus.Error, ReportErrorCode.InternalError);
                }

                if (response.Status == ReportStatus.Enqueued
                    || response.Status == ReportStatus.Processing)
                {
                    // A relaunched paused report was already announced under its local id, so
                    // nothing is announced again.
                    if (startWasFaked) { break; }

                    response = new ReportResponse(
                        response.ReportId, ReportStatus.Processing, response.ErrorCode, response.ErrorText);

                    startCallback?.Invoke(response);

                    ReportEnqueued?.Invoke(
                        this,
                        new ReportResponseEventArgs(request, response, openReportModuleOnReportStarted, autoDisplayOnReportFinished)
                    );

                    ReportEnqueued2?.Invoke(
                        this,
                        new ReportResponseEventArgs2(timestamp, request, response, openReportModuleOnReportStarted, autoDisplayOnReportFinished)
                    );
                    break;
                }

                if (response.Status == ReportStatus.Error
                     && 
                     (response.ErrorCode == ReportErrorCode.InternalError
                      || response.ErrorCode == ReportErrorCode.Unknown))
                {
                    tryCount++;
                    if (tryCount > 3) { break; }
                }
                else
                {
                    break;
                }
            }

            // For a start not announced through a local id, the callback gets the final response
            // here, failures included.
            if (!startWasFaked)
            {
                startCallback?.Invoke(response);
            }

            return response;
        }

        /// <summary>
        /// Cache first, repository on a miss. A fetched template is cached for the ten-minute
        /// lifetime, or with Timeout.InfiniteTimeSpan for core supported types. Returns null
        /// without caching when no repository is registered. When two misses happen at once both
        /// fetch, and MemoryCache.Add keeps the first entry.
        /// </summary>
        private ReportRenderTemplate GetReportTemplate(Guid reportTypeId)
        {
            ReportRenderTemplate template = null;
            string keyString = reportTypeId.ToString();

            template = _reportTemplatesCache.Get(keyString) as ReportRenderTemplate;
            if (template == null)
            {
                IReportsClientRepository repo = GetReportsRepository();

                if (repo == null) { return null; }

                template = repo.GetRenderTemplate(new ObjectOperations.ObjectGuidRequest(reportTypeId));

                TimeSpan expiration = this._reportTemplateExpiration;
                if (CoreReportId.IsCoreSupportedReport(reportTypeId)) expiration = Timeout.InfiniteTimeSpan;

                _reportTemplatesCache.Add(keyString, template, DateTimeOffset.Now.Add(expiration));
            }

            return template;
        }

        #endregion

        #region ReportGenerated

        /// <summary>
        /// Each event comes in two forms, and the "2" forms also carry a timestamp from
        /// DateTimeHelper.Now. On the normal path all of them are raised on the worker's thread.
        /// </summary>
        public event EventHandler<ReportResponseEventArgs> ReportEnqueued;
        public event EventHandler<ReportResponseEventArgs2> ReportEnqueued2;

        public event EventHandler<ReportStatusChangedEventArgs> ReportStatusChanged;
        public event EventHandler<ReportStatusChangedEventArgs2> ReportStatusChanged2;

        public event EventHandler<ReportDataEventArgs> ReportFinished;
        public event EventHandler<ReportDataEventArgs2> ReportFinished2;

        #endregion

        #region Common

        /// <summary>
        /// Looked up on every use, so a repository registered later is picked up. Callers treat
        /// null as "do nothing".
        /// </summary>
        private static IReportsClientRepository GetReportsRepository()
        {
            return RepositoryController.Instance?.GetRepository<IReportsClientRepository>();
        }

        private static IReportSchedulerClientRepository GetReportsSchedulerRepository()
        {
            return RepositoryController.Instance?.GetRepository<IReportSchedulerClientRepository>();
        }

        /// <summary>
        /// Runs processMethod and then fallbackMethod on a task started with Task.Factory.StartNew.
        /// The fallback runs even if processMethod threw. Exceptions from the first go to
        /// ExceptionPolicy and from the second to the exception log, so neither faults the returned
        /// task.
        /// </summary>
        private static Task Process(Action processMethod, Action fallbackMethod = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (processMethod != null) { try { processMethod.Invoke(); } catch (Exception exc) { ExceptionPolicy.Instance?.HandleException(exc); } }
                if (fallbackMethod != null) { try { fallbackMethod.Invoke(); } catch (Exception exc) { LogManager.ExceptionLog?.ErrorException(exc); } }
            });
        }

        /// <summary>
        /// A missing data source becomes RawData. The render format and priority come from the
        /// static settings, and the culture and time zone are copied from the request's Custom
        /// fields.
        /// </summary>
        private static ReportRequest ConvertRequest(ReportRequestInfo request)
        {
            if (request == null) { return null; }

            return new ReportRequest(
                request.ReportTypeId,
                request.Period,
                ConvertTargets(request.ReportTargets),
                request.ReportSettings,
                ConvertColumns(request.ReportColumns),
                ReportDataSourceTypeConverter.Convert(request.DataSourceType ?? ClientReportDataSource.RawData),
                _serverRenderType,
                _reportsPriority,
                request.CustomCultureName,
                request.CustomUiCultureName,
                request.CustomTimezoneOlsonId);
        }

        /// <summary>
        /// A null TargetIds array becomes an empty list.
        /// </summary>
        private static ReportTargetCollectionDto ConvertTargets(ReportTargetCollection targets)
        {
            if (targets == null) { return null; }

            ReportTargetInfoDto targetInfo = new ReportTargetInfoDto(targets.ReportTargetInfo.ReportTargetType, targets.ReportTargetInfo.ReportTargetCardinality);
            ReadOnlyList<int> targetIds = new ReadOnlyList<int>(targets.TargetIds ?? new int[0]);
            return new ReportTargetCollectionDto(targetInfo, targetIds);
        }

        /// <summary>
        /// A null column array gives an empty collection. Null entries are dropped, and order is
        /// kept.
        /// </summary>
        private static ReportColumnCollectionDto ConvertColumns(ReportColumnCollection columnCollection)
        {
            if (columnCollection == null) { return null; }

            ReportColumn[] reportColumns = columnCollection.ReportColumns ?? new ReportColumn[0];
            List<ReportColumnDto> columns = new List<ReportColumnDto>(reportColumns.Length);
            foreach (ReportColumn column in reportColumns)
            {
                if (column == null) { continue; }

                ReportColumnDto columnDto = new ReportColumnDto(column.Name, column.Title, column.IsVisible);
                columns.Add(columnDto);
            }

            return new ReportColumnCollectionDto(new ReadOnlyList<ReportColumnDto>(columns));
        }

        /// <summary>
        /// Null error entries are dropped and order is kept; a null error list gives an empty
        /// collection.
        /// </summary>
        private static ReportTargetErrorInfoCollection ConvertTargetErrors(ReportTargetErrorCollectionDto targets)
        {
            if (targets == null) { return null; }

            IReadOnlyList<ReportTargetErrorDto> errors = targets.TargetErrors ?? new ReadOnlyList<ReportTargetErrorDto>();
            List<ReportTargetErrorInfo> targetErrors = new List<ReportTargetErrorInfo>(errors.Count);
            foreach (ReportTargetErrorDto targetError in errors)
            {
                if (targetError == null) { continue; }

                ReportTargetErrorInfo errorInfo = new ReportTargetErrorInfo(targetError.TargetTitle, targetError.ErrorCode, targetError.ErrorText);
                targetErrors.Add(errorInfo);
            }

            return new ReportTargetErrorInfoCollection(new ReadOnlyList<ReportTargetErrorInfo>(targetErrors));
        }

        #endregion

        #region ReportsTypeInfos
        /// <summary>
        /// Builds a fresh cloned snapshot, swaps it in with one assignment and then raises
        /// ReportTypeInfosChanged. Readers and the worker keep using whichever snapshot they
        /// already read.
        /// </summary>
        public void UpdateReportTypeInfos(
            IReadOnlyList<ReportTypeInfo> allReportTypeInfos,
            IReadOnlyList<ReportTypeInfo> quickBuildReportTypeInfos)
        {
            ReportTypeInfosState reportTypeInfosState = new ReportTypeInfosState(allReportTypeInfos, quickBuildReportTypeInfos);
            _reportTypeInfosState = reportTypeInfosState;
            ReportTypeInfosChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns a new list of clones on each call, or null before the first update.
        /// </summary>
        public IReadOnlyList<ReportTypeInfo> GetAllAvailableReportTypeInfos()
        {
            return _reportTypeInfosState?.GetAllAvailableReportTypeInfos();
        }

        /// <summary>
        /// Same as above for the quick-build list, whose order is kept.
        /// </summary>
        public IReadOnlyList<ReportTypeInfo> GetQuickBuildReportTypeInfos()
        {
            return _reportTypeInfosState?.GetQuickBuildReportTypeInfos();
        }

        public event EventHandler<EventArgs> ReportTypeInfosChanged;
        #endregion

        #region Support classes

        /// <summary>
        /// План на отчет
        /// </summary>
        private sealed class PendingReportRequestInfo
        {
            /// <summary>
            /// Параметры запроса
            /// </summary>
            public readonly ReportRequestInfo RequestInfo;
            /// <summary>
            /// Carried through pausing and relaunch so the start is announced with the caller's
            /// display choices.
            /// </summary>
            public readonly bool OpenReportModuleOnReportStarted;
            public readonly bool AutoDisplayOnReportFinished;
            /// <summary>
            /// Completed by the worker with the result, or with null when the start fails or no
            /// user is logged in.
            /// </summary>
            public readonly TaskCompletionSource<ReportData> TaskCompletionSource;
            /// <summary>
            /// Gets the start response: the real one, or the Enqueued one with a local id when the
            /// report is paused.
            /// </summary>
            public readonly Action<ReportResponse> StartCallback;

            public PendingReportRequestInfo(ReportRequestInfo request,
                bool openReportModuleOnReportStarted,
                bool autoDisplayOnReportFinished,
                TaskCompletionSource<ReportData> taskCompletionSource,
                Action<ReportResponse> startCallback)
            {
                this.RequestInfo = request;
                this.OpenReportModuleOnReportStarted = openReportModuleOnReportStarted;
                this.AutoDisplayOnReportFinished = autoDisplayOnReportFinished;
                this.StartCallback = startCallback;
                this.TaskCompletionSource = taskCompletionSource;
            }
        }

        /// <summary>
        /// Запрос на формирование в процессе ожидания ответа сервера
        /// </summary>
        private sealed class PendingReportInfo
        {
            /// <summary>
            /// Идентификатор запроса
            /// </summary>
            public readonly Guid ServerAssignedReportId;

            public readonly DateTime ReportStartTimeUtc;

            /// <summary>
            /// Start time plus the build timeout; after it the report is no longer polled.
            /// </summary>
            public readonly DateTime ReportTimeoutTimeUtc;

            /// <summary>
            /// Параметры запроса
            /// </summary>
            public readonly ReportRequestInfo RequestInfo;

            public readonly TaskCompletionSource<ReportData> TaskCompletionSource;

            /// <summary>
            /// Last status seen, replaced only through ChangeStatus.
            /// </summary>
            public readonly ReportStatus Status;

            public PendingReportInfo(
                Guid serverAssignedReportId,
                DateTime reportStartTimeUtc,
                DateTime reportTimeoutTimeUtc,
                ReportRequestInfo request,
                ReportStatus status,
                TaskCompletionSource<ReportData> taskCompletionSource)
            {
                // ServerAssignedReportId keeps the server id even when the entry is keyed by a
                // local id.
                this.ServerAssignedReportId = serverAssignedReportId;
                this.ReportStartTimeUtc = reportStartTimeUtc;
                this.ReportTimeoutTimeUtc = reportTimeoutTimeUtc;
                this.RequestInfo = request;
                this.Status = status;
                this.TaskCompletionSource = taskCompletionSource;
            }

            /// <summary>
            /// Returns a copy that differs only in status, because the fields cannot change.
            /// </summary>
            public PendingReportInfo ChangeStatus(ReportStatus newStatus)
            {
                return new PendingReportInfo(
                    ServerAssignedReportId,
                    ReportStartTimeUtc,
                    ReportTimeoutTimeUtc,
                    RequestInfo,
                    newStatus,
                    TaskCompletionSource);
            }
        }

        /// <summary>
        /// Snapshot of the report-type catalogue. It clones on the way in and on every read, so no
        /// caller can change shared data. An entry whose Clone throws is dropped without notice.
        /// </summary>
        private sealed class ReportTypeInfosState
        {
            private readonly Dictionary<Guid, ReportTypeInfo> _allAvailableReportTypeInfos;
            private readonly List<ReportTypeInfo> _qickBuildReportTypeInfos;

            /// <summary>
            /// Exposes the dictionary itself, not a copy. The worker reads a type's default data
            /// source from it.
            /// </summary>
            public Dictionary<Guid, ReportTypeInfo> Types => _allAvailableReportTypeInfos;

            public ReportTypeInfosState(
                IReadOnlyList<ReportTypeInfo> allReports,
                IReadOnlyList<ReportTypeInfo> quickReports)
            {
                Dictionary<Guid, ReportTypeInfo> allInfos = new Dictionary<Guid, ReportTypeInfo>();
                List<ReportTypeInfo> quickInfos = new List<ReportTypeInfo>();

                // Stands in for a null input list, so a null list yields an empty snapshot.
                ReadOnlyList<ReportTypeInfo> emptyList = new ReadOnlyList<ReportTypeInfo>();
                // With duplicate ids the later entry wins: two infos sharing an id leave only the
                // second.
                foreach (ReportTypeInfo reportTypeInfo in allReports ?? emptyList)
                {
                    if (reportTypeInfo == null) { continue; }

                    try
                    {
                        ReportTypeInfo newInfo = reportTypeInfo.Clone();
                        allInfos[newInfo.ReportTypeId] = newInfo;
                    }
                    catch (Exception)
                    {
                    }
                }

                // The quick list keeps input order and duplicates.
                foreach (ReportTypeInfo reportTypeInfo in quickReports ?? emptyList)
                {
                    if (reportTypeInfo == null) { continue; }

                    try
                    {
                        ReportTypeInfo newInfo = reportTypeInfo.Clone();
                        quickInfos.Add(newInfo);
                    }
                    catch (Exception)
                    {
                    }
                }

                _allAvailableReportTypeInfos = allInfos;
                _qickBuildReportTypeInfos = quickInfos;
            }

            public IReadOnlyList<ReportTypeInfo> GetAllAvailableReportTypeInfos()
            {
                Dictionary<Guid, ReportTypeInfo> infos = _allAvailableReportTypeInfos;
                if (infos == null) { return null; }

                List<ReportTypeInfo> allAvailableReportTypeInfos = new List<ReportTypeInfo>(infos.Count);
                foreach (KeyValuePair<Guid, ReportTypeInfo> info in infos)
                {
                    if (info.Value == null) { continue; }

                    try
                    {
                        ReportTypeInfo newInfo = info.Value.Clone();
                        allAvailableReportTypeInfos.Add(newInfo);
                    }
                    catch (Exception)
                    {
                    }
                }

                return new ReadOnlyList<ReportTypeInfo>(allAvailableReportTypeInfos);
            }

            public IReadOnlyList<ReportTypeInfo> GetQuickBuildReportTypeInfos()
            {
                List<ReportTypeInfo> quickBuildReportTypeInfos = _qickBuildReportTypeInfos;
                if (quickBuildReportTypeInfos == null) { return null; }

                List<ReportTypeInfo> result = new List<ReportTypeInfo>(quickBuildReportTypeInfos.Count);
                foreach (ReportTypeInfo reportTypeInfo in quickBuildReportTypeInfos)
                {
                    if (reportTypeInfo == null) { continue; }

                    try
                    {
                        ReportTypeInfo newInfo = reportTypeInfo.Clone();
                        result.Add(newInfo);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                return new ReadOnlyList<ReportTypeInfo>(result);
            }
        }

        /// <summary>
        /// Ties a locally made id to a request held back by the concurrency limit.
        /// </summary>
        private sealed class PausedReportInfo
        {
            /// <summary>
            /// Made with Guid.NewGuid. The caller and the events use it for the report's whole
            /// life, even after the server assigns its own id.
            /// </summary>
            public readonly Guid FakedReportId;
            /// <summary>
            /// The fully resolved request, reused unchanged at relaunch.
            /// </summary>
            public readonly ReportRequestInfo Request;
            /// <summary>
            /// The original queue entry, whose flags, callback and task are used at relaunch.
            /// </summary>
            public readonly PendingReportRequestInfo PendingReportRequestInfo;


            public PausedReportInfo(Guid fakedReportId, PendingReportRequestInfo pendingReportRequestInfo, ReportRequestInfo request)
            {
                PendingReportRequestInfo = pendingReportRequestInfo;
                FakedReportId = fakedReportId;
                Request = request;
            }
        }
        #endregion
    }
}

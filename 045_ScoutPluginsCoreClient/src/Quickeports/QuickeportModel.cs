/*
 * Runs quick reports on the server and limits how many can be in flight at the same time.
 * TryRequestReport reserves a slot with a compare-and-swap on _processingReportCount and then
 * starts the report synchronously through the repository. A report that starts successfully is
 * stored in _processingReports under its server id. The worker that Start creates calls Process
 * every 500 ms; Process polls each stored report and passes final results to OnReportStopped,
 * which frees the slot, completes the caller's task and removes the entry. Until Start sets a cap,
 * the cap is zero, so every request is refused.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Workers;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports;


namespace Scout.Plugins.Core.Client.Quickeports
{
    internal sealed class QuickeportModel
    {
        /// <summary>
        /// Polling period handed to the worker; each tick makes one data request per in-flight
        /// report.
        /// </summary>
        private readonly TimeSpan _workerPeriod = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// In-flight reports keyed by server report id: OnReportStarted adds them, OnReportStopped
        /// removes them and Process reads them.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, QuickeportState> _processingReports = new ConcurrentDictionary<Guid, QuickeportState>();
        private readonly CreateQuickReportDataFunc _createQuickReportDataDelegate;
        private ScoutWorker _worker;
        /// <summary>
        /// Count of reserved slots, changed only through Interlocked: TryRequestReport raises it
        /// and OnReportStopped lowers it.
        /// </summary>
        private int _processingReportCount;
        /// <summary>
        /// Set by Start and reset to 0 by Stop; while it is 0, TryRequestReport refuses every
        /// request.
        /// </summary>
        private int _maxProcessingReportCount;

        
        public QuickeportModel(CreateQuickReportDataFunc createQuickReportDataDelegate)
        {
            _createQuickReportDataDelegate = createQuickReportDataDelegate;
        }


        public event EventHandler<ReportResponseEventArgs2> ReportEnqueued;
        public event EventHandler<ReportDataEventArgs2> ReportFinished;

        public bool TryRequestReport(
            ReportRequestInfo reportRequestInfo,
            ReportRequest reportRequest,
            bool openReportModuleOnReportStarted,
            bool autoDisplayOnReportFinished,
            TaskCompletionSource<ReportData> completionSource,
            Action<ReportResponse> startCallback)
        {
            QuickeportState state = new QuickeportState(reportRequestInfo, reportRequest, openReportModuleOnReportStarted, autoDisplayOnReportFinished, startCallback, completionSource);
            // Optimistic reservation: read the count and, if it is below the cap, try to swap in
            // count + 1; if another thread got there first, CompareExchange returns a different
            // value and the loop reads the count again. Example: with a cap of 2 and a count of 1,
            // the swap makes the count 2 and the report starts; the next caller finds 2 < 2 false
            // and gets false.
            for(int count = _processingReportCount; count < _maxProcessingReportCount; count = _processingReportCount)
            {
                if(Interlocked.CompareExchange(ref _processingReportCount, count + 1, count) == count)
                {
                    // Runs on the caller's thread, so the HTTP start request blocks this call.
                    StartReport(state);
                    return true;
                }
            }

            return false;
        }

        public void Start(int maxProcessingReportCount)
        {
            // Closes any earlier worker first so that calling Start again does not leave two
            // workers polling.
            WorkerController.Instance?.CloseWorker(_worker);

            _maxProcessingReportCount = maxProcessingReportCount;
            // If WorkerController has no instance, _worker stays null and nothing here polls the
            // started reports.
            _worker = WorkerController.Instance?.StartWorker(_workerPeriod, Process);
        }

        public void Stop()
        {
            WorkerController.Instance?.CloseWorker(_worker);

            // Resetting the cap only blocks new requests; reports already in _processingReports
            // are not completed here.
            _maxProcessingReportCount = 0;
            _worker = null;
        }

        private void Process()
        {
            // Copies the entries first so the loop runs over a fixed set while OnReportStopped
            // removes entries during it.
            List<QuickeportState> processingReports = new List<QuickeportState>(_maxProcessingReportCount);
            foreach(var pair in _processingReports)
                processingReports.Add(pair.Value);

            foreach(QuickeportState state in processingReports)
            {
                if(state == null)
                    continue;
                // A report with no server id or no request info cannot be polled or labelled, so
                // it is completed with a null result.
                if(state.ServerReportId.HasValue == false || state.RequestInfo == null)
                {
                    OnReportStopped(state, null);
                    continue;
                }

                var repository = RepositoryController.Instance?.GetRepository<IQuickeportClientRepository>();
                var response = repository?.GetReportData(new Core.Quickeports.QuickeportDataRequest(state.ServerReportId.Value));

                // A missing repository, response or report data ends the report with null instead
                // of retrying on the next tick.
                if(response?.ReportData == null)
                {
                    OnReportStopped(state, null);
                    continue;
                }
                // Statuses not listed here leave the entry in place, so it is polled again on the
                // next tick.
                switch(response.ReportData.Status)
                {
                    case ReportStatus.Dropped:
                        // A dropped report yields ReportData carrying only the id, the report type
                        // and the status, with every other field null.
                        var result = new ReportData(state.ServerReportId.Value, state.RequestInfo.ReportTypeId, response.ReportData.Status, 
                            null, null, null, null, null, null);
                        OnReportStopped(state, result);
                        break;
                    case ReportStatus.Finished:
                    case ReportStatus.Error:
                    case ReportStatus.CommandFailed:
                        // Error and CommandFailed results go through the injected delegate as
                        // well, so the caller receives whatever that delegate returns for them.
                        var reportData = _createQuickReportDataDelegate.Invoke(state.ServerReportId.Value, response.ReportData, state.RequestInfo.ReportTypeId);
                        OnReportStopped(state, reportData);
                        break;
                }
            }
        }

        private void StartReport(QuickeportState state)
        {
            // Taken before the network call, so the enqueued event carries the time the request
            // was made.
            var timestamp = DateTimeHelper.Now;

            var repository = RepositoryController.Instance?.GetRepository<IQuickeportClientRepository>();
            var response = repository?.StartReport(new Core.Quickeports.QuickeportStartRequest(state.Request))?.ReportResponse;
            if(response == null)
            {
                OnReportStopped(state , null);
                return;
            }
            // Created is treated as a failure alongside Dropped and CommandFailed; only a response
            // with a report id and some other status goes on to be tracked.
            if(response.Status == ReportStatus.Dropped || 
                response.Status == ReportStatus.CommandFailed || 
                response.Status == ReportStatus.Created ||
                response.ReportId.HasValue == false)
            {
                OnReportStopped(state, null);
                return;
            }

            // The id must be set before OnReportStarted, because that method stores the state only
            // when the id has a value.
            state.ServerReportId = response.ReportId.Value;
            OnReportStarted(state, response, timestamp);
        }

        private void OnReportStarted(QuickeportState state, ReportResponse response, DateTime timestamp)
        {
            // Exceptions from the start callback or from event handlers are logged and swallowed;
            // the state is already stored by then, so polling goes on.
            try
            {
                if(state.ServerReportId.HasValue)
                    _processingReports[state.ServerReportId.Value] = state;

                // The caller and ReportEnqueued subscribers see Processing whatever status the
                // server returned, with the server's id and error fields copied over.
                ReportResponse result = new ReportResponse(
                    response?.ReportId,
                    ReportStatus.Processing,
                    response?.ErrorCode,
                    response?.ErrorText);
                state.StartCallback?.Invoke(result);

                ReportEnqueued?.Invoke(this, new ReportResponseEventArgs2(timestamp, state.RequestInfo, result, state.OpenReportModuleOnReportStarted, state.AutoDisplayOnReportFinished));
            }
            catch(Exception exc)
            {
                LogManager.ExceptionLog?.Error(exc);
            }
        }

        private void OnReportStopped(QuickeportState state, ReportData reportData)
        {
            try
            {
                DateTime timestamp = DateTimeHelper.Now;
                // Frees the slot reserved in TryRequestReport; StartReport calls this method on
                // each of its failure returns, so a rejected start gives its slot back.
                Interlocked.Decrement(ref _processingReportCount);
                // SetResult throws if the task is already complete; the catch then logs the
                // exception, and the removal and ReportFinished below are skipped.
                state.CompletionSource?.SetResult(reportData);

                // A report that never received a server id still completes its task but raises no
                // ReportFinished.
                if(state.ServerReportId.HasValue)
                {
                    _processingReports.TryRemove(state.ServerReportId.Value, out _);

                    ReportFinished?.Invoke(this, new ReportDataEventArgs2(timestamp, state.ServerReportId.Value, state.RequestInfo, reportData));
                }
            }
            catch(Exception exc)
            {
                LogManager.ExceptionLog?.Error(exc);
            }
        }


        /// <summary>
        /// Per-request record passed from TryRequestReport through StartReport to Process;
        /// ServerReportId is the only field written after construction.
        /// </summary>
        private class QuickeportState
        {
            public readonly ReportRequestInfo RequestInfo;
            public readonly ReportRequest Request;
            public readonly bool OpenReportModuleOnReportStarted;            
            public readonly bool AutoDisplayOnReportFinished;
            public readonly Action<ReportResponse> StartCallback;
            public readonly TaskCompletionSource<ReportData> CompletionSource;
            public Guid? ServerReportId;


            public QuickeportState(ReportRequestInfo requestInfo, ReportRequest request, bool openReportModuleOnReportStarted, bool autoDisplayOnReportFinished, Action<ReportResponse> startCallback, TaskCompletionSource<ReportData> completionSource)
            {
                this.RequestInfo = requestInfo;
                this.Request = request;
                this.OpenReportModuleOnReportStarted = openReportModuleOnReportStarted;
                this.AutoDisplayOnReportFinished = autoDisplayOnReportFinished;
                this.StartCallback = startCallback;
                this.CompletionSource = completionSource;
            }
        }
    }
}

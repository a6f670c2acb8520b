/*
 * Tracks one report request shown in the report controller list, from its start response through
 * server status changes to rendering, and exposes the status text, icon, brush and commands that a
 * WPF view binds to. StartReport fills in the titles, target names and period text and sets the
 * first status. UpdateReportStatus and FinishReport queue their work onto the UI thread, and
 * FinishReport builds its render context from the request that StartReport saved, so StartReport
 * has to run first. For finished or partly finished data, Render calls the renderer on a task-pool
 * thread and posts the outcome, the build time and any per-target errors back to the UI thread.
 * The commands raise the ReportCanceling, ReportDisplaying and ReportRemoving events for the owner
 * to handle.
 */
using Scout.Platform.Library.Collections;
namespace Scout.Explorer.Modules.Reports.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media;

    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Client.DateHelpers;
    using Scout.Plugins.Core.Client.Drivers;
    using Scout.Plugins.Core.Client.Reports;
    using Scout.Plugins.Core.Client.Reports.Render;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.Reports;
    using Scout.Plugins.Core.Reports.Targets;

    /// <summary>
    /// There is one instance per started report. Each starts unfinished, with the cancel command
    /// enabled. After FinishReport sets IsFinished, cancel turns off and remove turns on, and show
    /// also waits for a rendered report.
    /// </summary>
    public class ReportControllerItemViewModel : ViewModelBase
    {
        #region Public and Protected Fields

        /// <summary>
        /// Set only through StartTimer, and only when the start response reports Processing.
        /// StopTimer subtracts it from the time rendering completes, and a null value gives a zero
        /// build time.
        /// </summary>
        public DateTime? StartTime;

        #endregion

        #region Fields
        /// <summary>
        /// FinishReport creates this from the saved request, the received data and Title. Render
        /// passes it to the renderer, so it must be set before Render runs.
        /// </summary>
        private ReportRenderContext renderContext;
        /// <summary>
        /// Injected and may be null. In that case Render gets no rendered report and shows the
        /// render error status.
        /// </summary>
        private readonly IReportRenderer renderer;
        
        /// <summary>
        /// When true, the render callback calls ShowReport after every render outcome, so listeners
        /// get ReportDisplaying without any user command.
        /// </summary>
        private bool autoDisplay;
        private ReportRequestInfo reportRequest;
        private bool isCancelled;
        private string title;
        private string displayTitle;
        private string itemsNames;
        /// <summary>
        /// True only when the request targets have Many cardinality and more than one id. It
        /// decides whether all target names are collected and whether the name is appended to
        /// DisplayTitle.
        /// </summary>
        private bool isBuiltForMany;
        private string reportPeriodInfo;
        private bool isFinished;
        /// <summary>
        /// Taken from the start response, and cleared when no start response or no final data
        /// arrives.
        /// </summary>
        private Guid? reportId;
        /// <summary>
        /// These brushes are shared by all instances. Each status path picks one: enqueued,
        /// processing or cancelled, error, or a successful render.
        /// </summary>
        private static readonly SolidColorBrush EnqueuedColor = new SolidColorBrush(Color.FromArgb(255, 23, 106, 227));
        private static readonly SolidColorBrush ProcessColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        private static readonly SolidColorBrush ErrorColor = new SolidColorBrush(Color.FromArgb(255, 218, 37, 29));
        private static readonly SolidColorBrush SucceedColor = new SolidColorBrush(Color.FromArgb(255, 87, 153, 0));
        private Brush statusBrush;
        private string statusIcon;
        private bool statusIconNeedRotation;
        private bool hasErrorMessage;
        private string statusText;
        private string errorMessageText;
        private IRenderedReport renderedReport;

        /// <summary>
        /// Backing delegates for the three events. The custom accessors update them with
        /// compare-and-swap, and the raising methods copy them to a local before checking for null.
        /// </summary>
        private EventHandler reportRemoving;
        private EventHandler reportDisplaying;
        private EventHandler reportCanceling;

        /// <summary>
        /// Created once in the constructor. Bound controls re-query their can-execute predicates
        /// only when Refresh calls RaiseCanExecuteChanged.
        /// </summary>
        private readonly DelegateCommand cancelCommand;
        private readonly DelegateCommand showReportCommand;
        private readonly DelegateCommand removeReportCommand;

        #endregion

        #region Ctors

        public ReportControllerItemViewModel(IReportRenderer renderer)
        {
            this.renderer = renderer;

            this.removeReportCommand = new DelegateCommand(this.RemoveReport, this.CanRemoveReport);
            this.cancelCommand = new DelegateCommand(this.CancelReport, this.CanCancelReport);
            this.showReportCommand = new DelegateCommand(this.ShowReport, () => this.CanShowReport);
        }

        #endregion

        #region Properties and Indexers
        public ReportRenderContext RenderContext
        {
            get
            {
                return this.renderContext;
            }
            private set
            {
                this.renderContext = value;
            }
        }

        public IReportRenderer Renderer
        {
            get { return this.renderer; }
        }

        public bool AutoDisplay
        {
            get
            {
                return this.autoDisplay;
            }
            set
            {
                this.autoDisplay = value;
            }
        }

        public ReportRequestInfo ReportRequest
        {
            get
            {
                return this.reportRequest;
            }
            set
            {
                this.reportRequest = value;
            }
        }

        public bool IsCancelled
        {
            get
            {
                return this.isCancelled;
            }
            set
            {
                this.isCancelled = value;
            }
        }

        /// <summary>
        /// Like the other state properties, this setter raises no change notification. StartReport,
        /// UpdateReportStatus, FinishReport, CancelReport and the render callback each call Refresh
        /// after a batch of changes.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            private set { this.title = value; }
        }

        public string DisplayTitle
        {
            get { return this.displayTitle; }
            private set { this.displayTitle = value; }
        }

        public string ItemsNames
        {
            get { return this.itemsNames; }
            private set { this.itemsNames = value; }
        }

        public bool IsBuiltForMany
        {
            get { return this.isBuiltForMany; }
            private set { this.isBuiltForMany = value; }
        }

        public string ReportPeriodInfo
        {
            get { return this.reportPeriodInfo; }
            private set { this.reportPeriodInfo = value; }
        }

        public bool IsFinished
        {
            get { return this.isFinished; }
            private set { this.isFinished = value; }
        }

        public Guid? ReportId
        {
            get { return this.reportId; }
            private set { this.reportId = value; }
        }

        /// <summary>
        /// This setter is public, unlike the other status properties, but it also raises nothing
        /// until Refresh runs.
        /// </summary>
        public Brush ReportStatusBrush
        {
            get { return this.statusBrush; }
            set { this.statusBrush = value; }
        }

        public string ReportStatusIcon
        {
            get { return this.statusIcon; }
            private set { this.statusIcon = value; }
        }

        public bool ReportStatusIconNeedRotation
        {
            get { return this.statusIconNeedRotation; }
            private set { this.statusIconNeedRotation = value; }
        }

        public bool HasErrorMessage
        {
            get { return this.hasErrorMessage; }
            private set { this.hasErrorMessage = value; }
        }

        public string StatusText
        {
            get { return this.statusText; }
            private set { this.statusText = value; }
        }

        public string ErrorMessageText
        {
            get { return this.errorMessageText; }
            private set { this.errorMessageText = value; }
        }

        /// <summary>
        /// Both conditions are needed. IsFinished turns true in FinishReport before rendering
        /// starts, while RenderedReport is set only by the render callback and stays null after an
        /// error result or a failed render.
        /// </summary>
        public bool CanShowReport
        {
            get { return this.IsFinished && this.RenderedReport != null; }
        }

        public IRenderedReport RenderedReport
        {
            get { return this.renderedReport; }
            private set { this.renderedReport = value; }
        }

        /// <summary>
        /// Lock-free subscription: the loop reads the current delegate, builds the combined one,
        /// and stores it only if the field still holds the delegate it read. If another thread
        /// changed the field in between, CompareExchange returns that newer value and the loop
        /// retries with it, so no concurrent subscription is lost.
        /// </summary>
        public event EventHandler ReportRemoving
        {
            add 
            { 
                var saveHandler = this.reportRemoving;
                EventHandler oldHandler;
                do
                {
                    oldHandler = saveHandler;
                    var newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                    saveHandler = Interlocked.CompareExchange(ref this.reportRemoving, newHandler, oldHandler);
                } while (saveHandler != oldHandler);
            }

            // Same retry loop, using Delegate.Remove. Removing a handler that is not subscribed
            // gives back the same delegate, so the first exchange succeeds and nothing changes.
            remove 
            {
                var saveHandler = this.reportRemoving;
                EventHandler oldHandler;
                do
                {
                    oldHandler = saveHandler;
                    var newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                    saveHandler = Interlocked.CompareExchange(ref this.reportRemoving, newHandler, oldHandler);
                } while (saveHandler != oldHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap accessors as ReportRemoving. Raised by ShowReport, either from the
        /// show command or from auto display after rendering.
        /// </summary>
        public event EventHandler ReportDisplaying
        {
            add
            {
                var saveHandler = this.reportDisplaying;
                EventHandler oldHandler;
                do
                {
                    oldHandler = saveHandler;
                    var newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                    saveHandler = Interlocked.CompareExchange(ref this.reportDisplaying, newHandler, oldHandler);
                } while (saveHandler != oldHandler);
            }

            remove
            {
                var saveHandler = this.reportDisplaying;
                EventHandler oldHandler;
                do
                {
                    oldHandler = saveHandler;
                    var newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                    saveHandler = Interlocked.CompareExchange(ref this.reportDisplaying, newHandler, oldHandler);
                } while (saveHandler != oldHandler);
            }
        }

        /// <summary>
        /// Same accessors again. Raised by CancelReport once the cancelled status has been
        /// published.
        /// </summary>
        public event EventHandler ReportCanceling
        {
            add
            {
                var saveHandler = this.reportCanceling;
                EventHandler oldHandler;
                do
                {
                    oldHandler = saveHandler;
                    var newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                    saveHandler = Interlocked.CompareExchange(ref this.reportCanceling, newHandler, oldHandler);
                } while (saveHandler != oldHandler);
            }

            remove
            {
                var saveHandler = this.reportCanceling;
                EventHandler oldHandler;
                do
                {
                    oldHandler = saveHandler;
                    var newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                    saveHandler = Interlocked.CompareExchange(ref this.reportCanceling, newHandler, oldHandler);
                } while (saveHandler != oldHandler);
            }
        }

        #endregion

        
        #region Public Methods and Operators

        public DelegateCommand CancelCommand
        {
            get { return this.cancelCommand; }
        }

        public DelegateCommand ShowReportCommand
        {
            get { return this.showReportCommand; }
        }

        public DelegateCommand RemoveReportCommand
        {
            get { return this.removeReportCommand; }
        }

        /// <summary>
        /// Shows the cancelled status with the failed icon and the processing brush, publishes it
        /// through Refresh, then raises ReportCanceling. IsFinished is not changed here, so cancel
        /// stays available and remove stays disabled until FinishReport runs.
        /// </summary>
        private void CancelReport()
        {
            this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportStatusCancelledText;
            this.ErrorMessageText = null;
            this.HasErrorMessage = false;
            this.ReportStatusBrush = ProcessColor;
            this.ReportStatusIcon = ReportController.ReportIconStatusFailed;
            this.ReportStatusIconNeedRotation = false;

            this.Refresh();
            // Copying the delegate to a local keeps the null check and the call on the same value,
            // even if a handler unsubscribes in between.
            var handler = this.reportCanceling;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

        }

        private bool CanCancelReport()
        {
            return !this.IsFinished;
        }

        /// <summary>
        /// Called by the show command, which allows it only when CanShowReport holds. It is also
        /// called by the render callback when AutoDisplay is set, and that call happens whether or
        /// not rendering produced a report.
        /// </summary>
        private void ShowReport()
        {
            var handler = this.reportDisplaying;
            if (handler != null)
            {
                try
                {
                    handler(this, null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Raises ReportRemoving. The command allows this only once IsFinished is true, using the
        /// same local-copy pattern as CancelReport.
        /// </summary>
        private void RemoveReport()
        {
            var handler = this.reportRemoving;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        private bool CanRemoveReport()
        {
            return this.IsFinished;
        }

        /// <summary>
        /// Makes bound controls re-query the three predicates. They depend on IsFinished and
        /// RenderedReport, so this has to follow any change to those, which Refresh does.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            if (this.ShowReportCommand != null)
            {
                this.ShowReportCommand.RaiseCanExecuteChanged();
            }

            if (this.CancelCommand != null)
            {
                this.CancelCommand.RaiseCanExecuteChanged();
            }

            if (this.RemoveReportCommand != null)
            {
                this.RemoveReportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Unlike UpdateReportStatus and FinishReport, this sets state and calls Refresh on the
        /// caller's thread without marshalling. It throws for a null request or for a report type
        /// with no descriptor. By then only ReportRequest has been changed.
        /// </summary>
        public void StartReport(ReportRequestInfo reportRequest, ReportResponse reportStartResponse, DateTime timestamp)
        {
            if (reportRequest == null)
            {
                throw new ArgumentNullException("reportRequest");
            }

            this.ReportRequest = reportRequest;
            // The null-conditional also covers a missing controller instance, which ends in the
            // same ArgumentException.
            var reportDescriptor = ReportDescriptionController.Instance?.GetDescriptor(reportRequest.ReportTypeId);
            if (reportDescriptor == null)
            {
                throw new ArgumentException(
                    string.Format("Can't find report descriptor for report type '{0}'", reportRequest.ReportTypeId));
            }

            // Reset so that, after the Refresh at the end, cancel is enabled while remove and show
            // are disabled.
            this.IsFinished = false;

            var reportDescription = reportDescriptor.GetReportDescription();
            this.Title = reportDescription?.Title;
            // Starts as the bare title. Further down, the target name is appended when the report
            // is not for many targets.
            this.DisplayTitle = reportDescription?.Title;

            var reportTargets = reportRequest.ReportTargets;
            // For example, Many cardinality with ids [3, 8] gives true. Many with the single id
            // [3] gives false and is handled like a single-target report.
            this.IsBuiltForMany = reportTargets != null &&
                                  reportTargets.ReportTargetInfo.ReportTargetCardinality == ReportTargetCardinality.Many
                                  && reportTargets.TargetIds != null && reportTargets.TargetIds.Length > 1;

            var builder = new StringBuilder();
            // Each case resolves ids to names through the shared models and skips ids that cannot
            // be resolved. When the report is not for many targets, the loop stops at the first
            // name found, so for ids [5, 7] with 5 unknown, only the name of 7 is shown.
            switch (reportTargets?.ReportTargetInfo.ReportTargetType)
            {
                case ReportTargetType.Unit:
                    // A null id array is treated as empty, which leaves ItemsNames empty.
                    foreach (var unitId in reportTargets.TargetIds ?? new int[0])
                    {
                        UnitViewModel unit = null;
                        UnitsModel.Instance?.TryGetUnit(unitId, out unit);
                        if (unit != null)
                        {
                            // A unit line is its name, plus the state number in parentheses when
                            // one is set, such as "Truck 1 (AB123)".
                            builder.AppendLine(unit.Name
                                               +
                                               (!string.IsNullOrEmpty(unit.StateNumber)
                                                    ? string.Format(" ({0})", unit.StateNumber)
                                                    : string.Empty));
                            if (!this.IsBuiltForMany)
                            {
                                // This break leaves only the foreach loop; the case's own break
                                // follows it.
                                break;
                            }
                        }
                    }
                    break;

                case ReportTargetType.Driver:
                    foreach (var driverId in reportTargets.TargetIds ?? new int[0])
                    {
                        DriverViewModel driver = null;
                        DriversModel.Instance?.TryGetDriver(driverId, out driver);
                        if (driver != null)
                        {
                            builder.AppendLine(driver.Title);
                            if (!this.IsBuiltForMany)
                            {
                                break;
                            }
                        }
                    }
                    break;

                case ReportTargetType.ScopeUnits:
                    foreach (var unitScopeId in reportTargets.TargetIds ?? new int[0])
                    {
                        string unitScopeName = null;
                        UnitsModel.Instance?.TryGetScopeName(unitScopeId, out unitScopeName);
                        if (!string.IsNullOrEmpty(unitScopeName))
                        {
                            builder.AppendLine(unitScopeName);
                            if (!this.IsBuiltForMany)
                            {
                                break;
                            }
                        }
                    }
                    break;

                case ReportTargetType.EmployeeGroup:
                    foreach (var driverGroupId in reportTargets.TargetIds ?? new int[0])
                    {
                        string driverGroupName = null;
                        DriversModel.Instance?.TryGetGroupName(driverGroupId, out driverGroupName);
                        if (!string.IsNullOrEmpty(driverGroupName))
                        {
                            builder.AppendLine(driverGroupName);
                            if (!this.IsBuiltForMany)
                            {
                                break;
                            }
                        }
                    }
                    break;

                default:
                    // Unlisted or missing target types collect no names and force the
                    // single-target display path.
                    this.IsBuiltForMany = false;
                    break;
            }

            // Trim drops the line break that AppendLine left after the last name. With many
            // targets, the names stay separated by line breaks.
            this.ItemsNames = builder.ToString().Trim();
            // For a single target, the name is appended to the title, for example "Mileage Truck
            // 1". With no resolved name, the title is followed by a trailing space. Many-target
            // reports keep only the title and show the names through ItemsNames.
            if (!this.IsBuiltForMany)
            {
                this.DisplayTitle = string.Format("{0} {1}", reportDescription?.Title, this.ItemsNames);
            }

            // Begin and end use the current culture's short date and long time patterns. The text
            // is " begin-date begin-time", then two spaces, then " end-date end-time", so three
            // spaces separate the two ends.
            var beginTime = reportRequest.Period.Begin.ToLongTimeString();
            var endTime = reportRequest.Period.End.ToLongTimeString();
            var reportPeriodInfo = new StringBuilder();
            reportPeriodInfo.Append(
                string.Format(
                    " {0} {1}", reportRequest.Period.Begin.ToShortDateString(), beginTime));
            reportPeriodInfo.Append("  ");
            reportPeriodInfo.Append(
                string.Format(
                    " {0} {1}",
                    reportRequest.Period.End.ToShortDateString(), endTime));
            this.ReportPeriodInfo = reportPeriodInfo.ToString();

            // The start response sets the first status. Enqueued and Processing are pending
            // states, and any other status is shown as a failure.
            if (reportStartResponse != null)
            {
                this.ReportId = reportStartResponse.ReportId;

                // Only Processing starts the build timer. An Enqueued report has no StartTime until
                // it reaches Processing, and UpdateReportStatus does not set one, so its build
                // time is shown as zero.
                if (reportStartResponse.Status == ReportStatus.Enqueued)
                {
                    this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportStatusEnqueuedText;
                    this.ReportStatusIcon = ReportController.ReportIconStatusProcessing;
                    this.ReportStatusBrush = EnqueuedColor;
                    this.ReportStatusIconNeedRotation = false;
                    this.HasErrorMessage = false;
                    this.ErrorMessageText = null;

                }
                else if (reportStartResponse.Status == ReportStatus.Processing)
                {
                    this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportStatusProcessingText;
                    this.ReportStatusIcon = ReportController.ReportIconStatusBuilding;
                    this.ReportStatusBrush = ProcessColor;
                    this.ReportStatusIconNeedRotation = true;
                    this.HasErrorMessage = false;
                    this.ErrorMessageText = null;
                    // Only this path records a start time. StopTimer measures the build time shown
                    // after rendering from it.
                    this.StartTimer(timestamp);
                }
                else
                {
                    this.ReportStatusIcon = ReportController.ReportIconStatusFailed;
                    this.ReportStatusBrush = ErrorColor;
                    this.ReportStatusIconNeedRotation = false;
                    // A failure response without an error code gets an empty status text. A detail
                    // message is produced only for Error with ProcessingError that carries server
                    // text.
                    this.StatusText = GetErrorText(reportStartResponse);
                    this.ErrorMessageText = GetErrorMessage(reportStartResponse);
                    this.HasErrorMessage = !string.IsNullOrEmpty(this.ErrorMessageText);
                }
            }
            else
            {
                // A null start response means the request got no answer, so the item is shown as
                // failed with no report id.
                this.ReportId = null;

                this.ReportStatusIcon = ReportController.ReportIconStatusFailed;
                this.ReportStatusBrush = ErrorColor;
                this.ReportStatusIconNeedRotation = false;
                this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ResponseNotReceivedText;
                this.ErrorMessageText = null;
                this.HasErrorMessage = false;
            }

            // Publishes everything set above in one batch. Without this call, bound views keep
            // their old values and the commands keep their old enabled states.
            this.Refresh();
        }

        /// <summary>
        /// Notifications are raised for every bound property, not only the ones that changed. The
        /// command refresh at the end is what updates the enabled state of the cancel, show and
        /// remove buttons.
        /// </summary>
        private void Refresh()
        {
            this.RaisePropertyChanged("ReportStatusBrush");
            this.RaisePropertyChanged("Title");
            this.RaisePropertyChanged("DisplayTitle");
            this.RaisePropertyChanged("ItemsNames");
            this.RaisePropertyChanged("ReportPeriodInfo");
            this.RaisePropertyChanged("StatusText");
            this.RaisePropertyChanged("ErrorMessageText");
            this.RaisePropertyChanged("HasErrorMessage");
            this.RaisePropertyChanged("ReportStatusIcon");
            this.RaisePropertyChanged("ReportStatusIconNeedRotation");
            this.RaisePropertyChanged("ReportStatusBrush");
            this.RaisePropertyChanged("IsFinished");
            this.RaisePropertyChanged("RenderedReport");

            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Marshals the change to the UI thread. Only the Enqueued to Processing change updates the
        /// display, and every other pair just refreshes.
        /// </summary>
        public void UpdateReportStatus(ReportStatus oldStatus, ReportStatus newStatus)
        {
            // The lambda is queued through ThreadExtensions to run on the UI thread, so this
            // method returns before the display changes.
            ThreadExtensions.BeginInvokeInUiThread(
                () =>
                    {
                        if (oldStatus == ReportStatus.Enqueued && newStatus == ReportStatus.Processing)
                        {
                            this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportStatusProcessingText;
                            this.ReportStatusIcon = ReportController.ReportIconStatusBuilding;
                            this.ReportStatusBrush = ProcessColor;
                            this.ReportStatusIconNeedRotation = true;
                            this.HasErrorMessage = false;
                            this.ErrorMessageText = null;
                        }

                        this.Refresh();
                    });
        }

        /// <summary>
        /// Reads ReportRequest and Title, which StartReport sets. Without a prior StartReport, the
        /// render context gets a null request and a null title.
        /// </summary>
        public void FinishReport(ReportData reportData, DateTime timestamp)
        {
            ThreadExtensions.BeginInvokeInUiThread(
                () =>
                {
                    var reportRequest = this.ReportRequest;
                    this.RenderContext = new ReportRenderContext(reportRequest, reportData, this.Title);
                    // Set before the outcome is known. Even an error result therefore disables
                    // cancel and enables remove once the Refresh below runs.
                    this.IsFinished = true;

                    if (reportData != null)
                    {
                        // Finished and partly finished data go to Render, which works in the
                        // background and sets the status later. Until then the item keeps its
                        // previous status text while IsBusy is true.
                        if (reportData.Status == ReportStatus.PartialFinished
                            || reportData.Status == ReportStatus.Finished)
                        {
                            this.Render(reportData);
                        }
                        else
                        {
                            // Any other status is a failure. The status text comes from the error
                            // code, and the message from the server text and the per-target
                            // errors.
                            this.ReportStatusIcon = ReportController.ReportIconStatusFailed;
                            this.ReportStatusBrush = ErrorColor;
                            this.ReportStatusIconNeedRotation = false;
                            this.StatusText = GetErrorText(reportData);
                            this.ErrorMessageText = GetErrorMessage(reportData);
                            this.HasErrorMessage = !string.IsNullOrEmpty(this.ErrorMessageText);
                        }
                    }
                    else
                    {
                        // No data at all is shown the same way as a missing start response, and
                        // the report id is dropped.
                        this.ReportId = null;
                        this.ReportStatusIcon = ReportController.ReportIconStatusFailed;
                        this.ReportStatusBrush = ErrorColor;
                        this.ReportStatusIconNeedRotation = false;
                        this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ResponseNotReceivedText;
                        this.ErrorMessageText = null;
                        this.HasErrorMessage = false;
                    }

                    // On the render path this publishes IsFinished before the render result
                    // exists. The show command stays disabled until the render callback sets
                    // RenderedReport and refreshes again.
                    this.Refresh();
                });
        }

        #endregion

        #region Methods

        private void StartTimer(DateTime timestamp)
        {
            this.StartTime = timestamp;
        }

        /// <summary>
        /// Returns the span from StartTime to the given time, or zero when no start time was
        /// recorded, as for a report that began Enqueued.
        /// </summary>
        private TimeSpan StopTimer(DateTime timestamp)
        {
            if (this.StartTime != null)
            {
                return timestamp - this.StartTime.Value;
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// Does nothing for null data. The Render call itself runs off the UI thread, and every
        /// property change is posted back to the UI thread.
        /// </summary>
        private void Render(ReportData data)
        {
            if (data == null)
            {
                return;
            }

            // The worker thread takes on the caller's culture and UI culture, so culture-dependent
            // formatting inside the renderer matches the calling thread.
            var currentCulture = CultureInfo.CurrentCulture;
            var currentUiCulture = CultureInfo.CurrentUICulture;
            // IsBusy stays true until the UI callback clears it, whatever the render outcome.
            this.IsBusy = true;
            Task.Factory
                ?.StartNew(
                    () =>
                        {
                            Thread.CurrentThread.CurrentCulture = currentCulture;
                            Thread.CurrentThread.CurrentUICulture = currentUiCulture;
                            try
                            {
                                IRenderedReport renderedReport = null;
                                // A renderer that throws, or a missing renderer, leaves
                                // renderedReport null. The callback then reports a render error.
                                try
                                {
                                    if (this.Renderer != null)
                                    {
                                        renderedReport = this.Renderer.Render(this.RenderContext);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                ThreadExtensions.BeginInvokeInUiThread(
                                    () =>
                                        {
                                            this.IsBusy = false;

                                            // Failed render: RenderedReport is cleared so the show
                                            // command stays disabled. ErrorMessageText and
                                            // HasErrorMessage keep their earlier values.
                                            if (renderedReport == null)
                                            {
                                                this.RenderedReport = null;
                                                this.StatusText = Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_RenderError;
                                                this.ReportStatusIcon = ReportController.ReportIconStatusFailed;
                                                this.ReportStatusBrush = ErrorColor;
                                                this.ReportStatusIconNeedRotation = false;
                                            }
                                            else
                                            {
                                                this.RenderedReport = renderedReport;

                                                // For example, a build of 125.6 seconds rounds to
                                                // 126, which gives 2 minutes and 6 seconds in the
                                                // text. A report with no StartTime shows 0 and 0.
                                                var buildTime = this.StopTimer(DateTimeHelper.Now);
                                                var timesInSeconds = (int)Math.Round(buildTime.TotalSeconds);
                                                var timesInMinutes = (int)(timesInSeconds / 60.0);
                                                var seconds = timesInSeconds - (timesInMinutes * 60);
                                                var buildingTime = string.Format(
                                                    "{0} {1} {2} {3}", timesInMinutes, Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_BuildTimeMinutesUnitText, seconds, Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_BuildTimeSecondsUnitText);
                                                
                                                var baseStatus = string.Format("{0} ({1}: {2})", Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportStatusFinishedText, Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_BuildTimeLabel, buildingTime);

                                                string suffix = string.Empty;
                                                // Partial results add a second line. Driver reports
                                                // get their own wording, and a request without
                                                // target information is treated as a unit report.
                                                if (data.Status == ReportStatus.PartialFinished)
                                                {
                                                    var reportTargetType = this.ReportRequest?.ReportTargets?.ReportTargetInfo
                                                                               .ReportTargetType ??
                                                                           ReportTargetType.Unit;

                                                    suffix = reportTargetType == ReportTargetType.Driver
                                                                 ? Environment.NewLine + Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportForDriversStatusPartiallySucceededText                                                                 : Environment.NewLine 
                                                                   + Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ReportStatusPartiallySucceededText;
                                                }

                                                // The text starts with a space. For a complete
                                                // result it also ends with a space, left by the
                                                // empty suffix.
                                                this.StatusText = string.Format(" {0} {1}", baseStatus, suffix);
                                                this.ReportStatusIcon = ReportController.ReportIconStatusSuccess;
                                                this.ReportStatusBrush = SucceedColor;
                                                this.ReportStatusIconNeedRotation = false;
                                                // Per-target errors are collected even on success,
                                                // so a partial result lists which targets failed.
                                                this.ErrorMessageText = GetErrorMessage(data);
                                                this.HasErrorMessage = !string.IsNullOrEmpty(this.ErrorMessageText);
                                            }

                                            // Refresh and any auto display run inside this try, so
                                            // an exception from either is logged instead of
                                            // escaping the UI callback.
                                            try
                                            {
                                                this.Refresh();
                                                // Runs after Refresh, so a handler sees the final
                                                // status. It is called after a failed render too,
                                                // with RenderedReport null.
                                                if (this.AutoDisplay)
                                                {
                                                    this.ShowReport();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                LogManager.ExceptionLog?.ErrorException(ex);
                                            }
                                        });
                            }
                            catch (Exception ex)
                            {
                                // Logs failures in the worker lambda that happen outside the
                                // guarded render call, such as setting the thread culture or
                                // posting the callback.
                                LogManager.ExceptionLog?.ErrorException(ex);
                            }
                        })
                ?.ContinueWith(t => ThreadExtensions.BeginInvokeInUiThread(() => { }));
        }

        /// <summary>
        /// The server text is used only for an Error response with ProcessingError; every other
        /// case gives an empty string, so HasErrorMessage stays false.
        /// </summary>
        private static string GetErrorMessage(ReportResponse startResponse)
        {
            if (startResponse == null)
            {
                return string.Empty;
            }

            var errorMessage = new StringBuilder();
            if (startResponse.Status == ReportStatus.Error
                && startResponse.ErrorCode == ReportErrorCode.ProcessingError
                && !string.IsNullOrEmpty(startResponse.ErrorText))
            {
                // AppendLine leaves a trailing line break here, which is not trimmed, unlike the
                // ReportData overload.
                errorMessage.AppendLine(startResponse.ErrorText);
            }

            return errorMessage.ToString();
        }

        /// <summary>
        /// Builds the text shown under the status for final data: the server text for Error with
        /// ProcessingError, then one line per target error as "title text". For example, server
        /// text E plus a target Car 1 with NotFound give E, a blank line, then Car 1 followed by
        /// the NotFound text.
        /// </summary>
        private static string GetErrorMessage(ReportData reportData)
        {
            if (reportData == null)
            {
                return string.Empty;
            }

            var errorMessage = new StringBuilder();
            if (reportData.Status == ReportStatus.Error && reportData.ErrorCode == ReportErrorCode.ProcessingError
                && !string.IsNullOrEmpty(reportData.ErrorText))
            {
                errorMessage.AppendLine(reportData.ErrorText);
                errorMessage.AppendLine();
            }

            if (reportData.TargetErrors != null)
            {
                // A null inner list is replaced by an empty one, and null entries are skipped, so
                // incomplete error data does not throw here.
                foreach (var reportTargetError in reportData.TargetErrors.TargetErrors ??
                                                  new ReadOnlyList<ReportTargetErrorInfo>())
                {
                    if (reportTargetError == null)
                    {
                        continue;
                    }

                    // A null title, or a ProcessingError target without text, leaves an empty
                    // part, so the line may begin or end with a space.
                    errorMessage.AppendLine(
                        string.Format(
                            "{0} {1}", reportTargetError.TargetTitle ?? string.Empty, GetErrorText(reportTargetError) ?? string.Empty));
                }
            }

            // Trim removes the final line break. When there are no target errors, it also removes
            // the blank line after the server text.
            return errorMessage.ToString().Trim();
        }

        /// <summary>
        /// Maps a per-target error code to text. ProcessingError passes the server text through
        /// unchanged, possibly null, which the caller replaces with an empty string. InternalError
        /// shares the processing-error resource, and codes not listed give an empty string.
        /// </summary>
        private static string GetErrorText(ReportTargetErrorInfo targetError)
        {
            if (targetError == null)
            {
                return string.Empty;
            }

            if (targetError.ErrorCode == ReportTargetErrorCode.ProcessingError)
            {
                return targetError.ErrorText;
            }

            switch (targetError.ErrorCode)
            {
                case ReportTargetErrorCode.Unknown:
                    return Plugins.Core.Properties.Resources.ReportTargetError_Unknown;

                case ReportTargetErrorCode.NotFound:
                    return Plugins.Core.Properties.Resources.ReportTargetError_NotFound;

                case ReportTargetErrorCode.NotAccessed:
                    return Plugins.Core.Properties.Resources.ReportTargetError_NotAccessed;

                case ReportTargetErrorCode.NotLicensed:
                    return Plugins.Core.Properties.Resources.ReportTargetError_NotLicensed;

                case ReportTargetErrorCode.NotProcessed:
                    return Plugins.Core.Properties.Resources.ReportTargetError_NotProcessed;

                case ReportTargetErrorCode.InternalError:
                    return Plugins.Core.Properties.Resources.ReportTargetError_ProcessingError;

                case ReportTargetErrorCode.NoData:
                    return Plugins.Core.Properties.Resources.ReportTargetError_NoData;

                case ReportTargetErrorCode.Timeout:
                    return Plugins.Core.Properties.Resources.ReportTargetError_Timeout;

                case ReportTargetErrorCode.Canceled:
                    return Plugins.Core.Properties.Resources.ReportTargetError_Canceled;

                case ReportTargetErrorCode.NoDataAccess:
                    return Plugins.Core.Properties.Resources.ReportTargetError_NoDataAccess; 

                case ReportTargetErrorCode.TransportError:
                    return Plugins.Core.Properties.Resources.ReportTargetError_TransportError;

                case ReportTargetErrorCode.DataOverflow:
                    return Plugins.Core.Properties.Resources.ReportTargetError_DataOverflow;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A null response gives the no-response text, and a missing code gives an empty string.
        /// InternalError shares the ProcessingError text, and any code not listed falls back to the
        /// unknown-error text.
        /// </summary>
        private static string GetErrorText(ReportResponse reportStartResponse)
        {
            if (reportStartResponse == null)
            {
                return Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ResponseNotReceivedText;
            }

            switch (reportStartResponse.ErrorCode)
            {
                case null:
                    return string.Empty;

                case ReportErrorCode.ProcessingError:
                    return Plugins.Core.Properties.Resources.ReportError_ProcessingError;

                case ReportErrorCode.BadRequest:
                    return Plugins.Core.Properties.Resources.ReportError_BadRequest;

                case ReportErrorCode.NotSupported:
                    return Plugins.Core.Properties.Resources.ReportError_NotSupported;

                case ReportErrorCode.QueueingError:
                    return Plugins.Core.Properties.Resources.ReportError_QueueingError;

                case ReportErrorCode.InternalError:
                    return Plugins.Core.Properties.Resources.ReportError_ProcessingError;

                case ReportErrorCode.RenderError:
                    return Plugins.Core.Properties.Resources.ReportError_RenderError;

                case ReportErrorCode.NoData:
                    return Plugins.Core.Properties.Resources.ReportError_NoData;

                case ReportErrorCode.Timeout:
                    return Plugins.Core.Properties.Resources.ReportError_Timeout;

                case ReportErrorCode.Canceled:
                    return Plugins.Core.Properties.Resources.ReportError_Canceled;

                case ReportErrorCode.NoDataAccess:
                    return Plugins.Core.Properties.Resources.ReportError_NoDataAccess;

                case ReportErrorCode.TransportError:
                    return Plugins.Core.Properties.Resources.ReportError_TransportError;

                case ReportErrorCode.DataOverflow:
                    return Plugins.Core.Properties.Resources.ReportError_DataOverflow;

                default:
                    return Plugins.Core.Properties.Resources.ReportError_Unknown;
            }
        }

        /// <summary>
        /// Same mapping as the response overload, split across two switches. Null and
        /// ProcessingError are handled first, the remaining listed codes second, and anything else
        /// falls through to the unknown-error text.
        /// </summary>
        private static string GetErrorText(ReportData reportData)
        {
            if (reportData == null)
            {
                return Scout.Explorer.Modules.Reports.Properties.Resources.ReportController_ResponseNotReceivedText;
            }

            switch (reportData.ErrorCode)
            {
                case null:
                    return string.Empty;

                case ReportErrorCode.ProcessingError:
                    return Plugins.Core.Properties.Resources.ReportError_ProcessingError;
            }

            switch (reportData.ErrorCode)
            {
                case ReportErrorCode.BadRequest:
                    return Plugins.Core.Properties.Resources.ReportError_BadRequest;

                case ReportErrorCode.NotSupported:
                    return Plugins.Core.Properties.Resources.ReportError_NotSupported;

                case ReportErrorCode.QueueingError:
                    return Plugins.Core.Properties.Resources.ReportError_QueueingError;

                case ReportErrorCode.InternalError:
                    return Plugins.Core.Properties.Resources.ReportError_ProcessingError;

                case ReportErrorCode.RenderError:
                    return Plugins.Core.Properties.Resources.ReportError_RenderError;

                case ReportErrorCode.NoData:
                    return Plugins.Core.Properties.Resources.ReportError_NoData;

                case ReportErrorCode.Timeout:
                    return Plugins.Core.Properties.Resources.ReportError_Timeout;

                case ReportErrorCode.Canceled:
                    return Plugins.Core.Properties.Resources.ReportError_Canceled;

                case ReportErrorCode.NoDataAccess:
                    return Plugins.Core.Properties.Resources.ReportError_NoDataAccess;

                case ReportErrorCode.TransportError:
                    return Plugins.Core.Properties.Resources.ReportError_TransportError;

                case ReportErrorCode.DataOverflow:
                    return Plugins.Core.Properties.Resources.ReportError_DataOverflow;
            }

            return Plugins.Core.Properties.Resources.ReportError_Unknown;
        }

        #endregion
    }
}

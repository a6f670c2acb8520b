/*
 * Holds a begin/end date-time range for requesting tracks, keeps it ordered and within an optional
 * day limit, and turns user actions into events or report requests. Setting either bound can move
 * the other, then raises change notifications and DateTimeRangeChanged. BuildTrackCommand raises
 * TrackRequested with the current period. BuildReportCommand builds a ReportRequestInfo from a
 * chosen quick report's template and sends it to ReportsModel.Instance. The quick report list is
 * loaded in the constructor and reloaded on ReportsModel's ReportTypeInfosChanged. Both commands
 * require CanBuild and a connected ScoutServerConnection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Explorer.Modules.OnlineData.TracksAndReports
{
    public sealed class QuickRequesterViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with null event args at the start of every BuildTrackCommand execution, before
        /// the range is checked.
        /// </summary>
        public event EventHandler PreviewTrackRequested;

        /// <summary>
        /// Raised only by BuildTrack(DateTime, DateTime), carrying the requested period as a
        /// DateTimeRange.
        /// </summary>
        public event EventHandler<TrackRequestEventArgs> TrackRequested;

        public event EventHandler ClearAllTracksRequested;

        public event EventHandler DateTimeRangeChanged;

        #region Properties

        /// <summary>
        /// Null means no limit. The constructor also stores null for zero or negative limits, so a
        /// stored value is always at least 1.
        /// </summary>
        private readonly int? _maxTrackDurationLimitDays;
        private string _buildTrackToolTip;

        public string BuildTrackToolTip
        {
            get
            {
                return _buildTrackToolTip;
            }

            set
            {
                _buildTrackToolTip = value;
                RaisePropertyChanged(nameof(BuildTrackToolTip));
            }
        }

        private bool _canBuild;

        public bool CanBuild
        {
            get
            {
                return _canBuild;
            }

            // Only BuildTrackCommand is re-queried here. BuildReportCommand is refreshed through
            // VerifyIfCommandsAvailable.
            set
            {
                _canBuild = value;
                BuildTrackCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(CanBuild));
            }
        }


        private bool _isHidden;

        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }

            set
            {
                _isHidden = value;
                RaisePropertyChanged(nameof(IsHidden));
            }
        }

        /// <summary>
        /// Because this always returns true, the IsValid checks in the setters and in BuildTrack
        /// never block anything in this class.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return true;
            }
        }

        public override string this[string columnName]
        {
            get
            {
                // A message from the base class takes priority. Otherwise both date columns report
                // the same message while begin is after end.
                var baseError = base[columnName];
                if (!string.IsNullOrEmpty(baseError))
                {
                    return baseError;
                }

                if (columnName == "BeginDateTime" && _beginDateTime > _endDateTime)
                {
                    return Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                }

                if (columnName == "EndDateTime" && _beginDateTime > _endDateTime)
                {
                    return Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                }

                return null;
            }
        }

        private DateTime _beginDateTime;

        public DateTime BeginDateTime
        {
            get
            {
                return _beginDateTime;
            }

            set
            {
                _beginDateTime = value;
                // Reorders and clamps the range after begin changes. Example: end is Jan 3 18:00
                // and begin is set to Jan 5 10:00. End moves to Jan 5 18:00, which is after begin,
                // so it is kept. With an end time of 08:00, Jan 5 08:00 would precede begin, so
                // end becomes Jan 5 10:00.
                if (IsValid)
                {
                    if (_beginDateTime > _endDateTime)
                    {
                        var endDateTime = _beginDateTime.Date.Add(_endDateTime.TimeOfDay);
                        _endDateTime = (endDateTime > _beginDateTime) ? endDateTime : _beginDateTime;
                    }

                    // Only calendar dates are compared, not times of day. Example: with a limit of
                    // 7, begin Jan 1 and end Jan 10 differ by 9 days, so end moves back 2 days to
                    // Jan 8 and keeps its time of day.
                    if (_maxTrackDurationLimitDays != null
                        && (_endDateTime.Date - _beginDateTime.Date).TotalDays > _maxTrackDurationLimitDays)
                    {
                        // Subtracting two Date values always gives whole days, so AddDays moves
                        // end back by a whole number of days.
                        _endDateTime = _endDateTime.AddDays(-((_endDateTime.Date - _beginDateTime.Date).TotalDays - _maxTrackDurationLimitDays.Value));
                    }

                    // The backing field was changed directly rather than through the EndDateTime
                    // setter, which avoids re-entering that setter. The binding therefore has to
                    // be told here.
                    RaisePropertyChanged("EndDateTime");
                }

                RaisePropertyChanged("BeginDateTime");
                RaisePropertyChanged("IsTrackDurationInLimitsVisibility");
                BuildTrackCommand.RaiseCanExecuteChanged();

                // Raised on every assignment, even when the value is unchanged.
                DateTimeRangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private DateTime _endDateTime;

        public DateTime EndDateTime
        {
            get
            {
                return _endDateTime;
            }

            set
            {
                _endDateTime = value;
                if (IsValid)
                {
                    if (_beginDateTime > _endDateTime)
                    {
                        // Mirror of the begin setter. Example: begin is Jan 4 08:00 and end is set
                        // to Jan 2 09:00. Begin becomes Jan 2 08:00, which is before end, so it is
                        // kept. With a begin time of 10:00, begin would be set equal to end.
                        var beginDateTime = _endDateTime.Date.Add(_beginDateTime.TimeOfDay);
                        _beginDateTime = (beginDateTime < _endDateTime) ? beginDateTime : _endDateTime;
                    }

                    if (_maxTrackDurationLimitDays != null
                        && (_endDateTime.Date - _beginDateTime.Date).TotalDays > _maxTrackDurationLimitDays)
                    {

                        // Moves begin forward instead of moving end back. Example: with a limit of
                        // 3, begin Jan 1 12:00 and end Jan 6 differ by 5 days, so begin moves 2
                        // days to Jan 3 12:00.
                        _beginDateTime = _beginDateTime.AddDays((_endDateTime.Date - _beginDateTime.Date).TotalDays - _maxTrackDurationLimitDays.Value);
                    }

                    RaisePropertyChanged("BeginDateTime");
                }

                RaisePropertyChanged("EndDateTime");
                RaisePropertyChanged("IsTrackDurationInLimitsVisibility");
                BuildTrackCommand.RaiseCanExecuteChanged();

                DateTimeRangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Commands

        public DelegateCommand BuildTrackCommand
        {
            get
            {
                return _buildCommand;
            }
        }

        /// <summary>
        /// Assigned in the constructor. Until then, the date and CanBuild setters cannot run,
        /// because they call BuildTrackCommand.
        /// </summary>
        private readonly DelegateCommand _buildCommand;

        public DelegateCommand ClearAllTracksCommand
        {
            get
            {
                return _clearAllTracksCommand;
            }
        }

        private readonly DelegateCommand _clearAllTracksCommand;

        public DelegateCommand<OnlineDataReportBuildRequest> BuildReportCommand
        {
            get
            {
                return _buildReportCommand;
            }
        }

        private readonly DelegateCommand<OnlineDataReportBuildRequest> _buildReportCommand;

        #endregion

        #region Properties

        private QuickReportTypeInfo[] _availableReports;

        public QuickReportTypeInfo[] AvailableReports
        {
            get
            {
                return _availableReports;
            }

            set
            {
                _availableReports = value;
                RaisePropertyChanged(nameof(AvailableReports));

                // Replacing the list always resets the selection to the first entry, or to null
                // when the list is null or empty. Any earlier selection is dropped.
                SelectedReport = (_availableReports == null || _availableReports.Length == 0) ?
                    null : _availableReports[0];
            }
        }

        private QuickReportTypeInfo _selectedReport;

        public QuickReportTypeInfo SelectedReport
        {
            get
            {
                return _selectedReport;
            }

            set
            {
                _selectedReport = value;
                RaisePropertyChanged(nameof(SelectedReport));
            }
        }

        #endregion

        #region Ctor

        public QuickRequesterViewModel(int? maxTrackDurationLimitDays)
        {
            _isHidden = true;
            // Backing fields are written directly because the setters would call BuildTrackCommand
            // before _buildCommand is created. The initial range is today from 00:00:00 to
            // 23:59:59.
            _beginDateTime = DateTimeHelper.Now.Date;
            _endDateTime = DateTimeHelper.Now.Date.AddDays(1d).AddSeconds(-1d);

            // A zero or negative limit is treated the same as having no limit.
            if (maxTrackDurationLimitDays != null && maxTrackDurationLimitDays <= 0)
            {
                this._maxTrackDurationLimitDays = null;
            }
            else
            {
                this._maxTrackDurationLimitDays = maxTrackDurationLimitDays;
            }

            IsBusy = false;

            _buildCommand = new DelegateCommand(BuildTrack, CanBuildTrack);
            _clearAllTracksCommand = new DelegateCommand(ClearAllTracks);

            var quickBuildReportTypeInfos = ReportsModel.Instance.GetQuickBuildReportTypeInfos();

            // Later changes to the report types rebuild AvailableReports through
            // OnReportTypeInfosChanged.
            ReportsModel.Instance.ReportTypeInfosChanged += OnReportTypeInfosChanged;

            // This runs before _buildReportCommand exists. That is safe because the
            // AvailableReports and SelectedReport setters do not touch the command.
            AvailableReports = ConvertToQuickReportTypeInfos(quickBuildReportTypeInfos);
            _buildReportCommand = new DelegateCommand<OnlineDataReportBuildRequest>(BuildReport, CanBuildReport);

            // With a limit, the tooltip text gets a suffix in parentheses holding the "not more"
            // resource text and the number of days.
            BuildTrackToolTip = _maxTrackDurationLimitDays == null
                ? Resources.Tracks_BuildCommand
                : Resources.Tracks_BuildCommand + string.Format(" ({0} {1})",
                    Resources.QuickRequesterViewModel_QuickRequesterViewModel_Build_NotMore, _maxTrackDurationLimitDays.Value);
        }

        #endregion

        #region Methods

        private void BuildTrack()
        {
            // Subscribers are notified before the validity check, so they hear about every
            // attempt, including ones that build nothing.
            PreviewTrackRequested?.Invoke(this, null);

            if (!IsValid)
            {
                return;
            }

            BuildTrack(BeginDateTime, EndDateTime);
        }

        private void ClearAllTracks()
        {
            ClearAllTracksRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Requests track building, notifies all subscribers to TrackRequested event to build tracks.
        /// </summary>
        public void BuildTrack(DateTime beginDateTime, DateTime endDateTime)
        {
            // A reversed range, a begin of DateTime.MinValue, or an end of DateTime.MaxValue is
            // ignored silently, with no event raised.
            if (beginDateTime > endDateTime)
            {

                return;
            }

            if (beginDateTime == DateTime.MinValue)
            {

                return;
            }

            if (endDateTime == DateTime.MaxValue)
            {

                return;
            }

            TrackRequested?.Invoke(this, new TrackRequestEventArgs { Period = new DateTimeRange(beginDateTime, endDateTime) });
        }

        /// <summary>
        /// Requests building of the given report for the given unit and period.
        /// </summary>
        public void BuildReport(OnlineDataReportBuildRequest onlineDataReportBuildRequest)
        {
            // A null request, null report type or null template all end here, matching the checks
            // in CanBuildReport.
            var reportTypeInfo = onlineDataReportBuildRequest?.QuickReportTypeInfo;
            var reportTemplateInfo = reportTypeInfo?.ReportTemplateInfo;

            if (reportTemplateInfo == null)
            {

                return;
            }

            // The target is one unit, given by the request's UnitId. The chosen template supplies
            // the settings, columns, cultures and Olson time zone, and the report type supplies
            // the data source type.
            var reportRequestInfo = new ReportRequestInfo(reportTypeInfo.ReportTypeId,
                onlineDataReportBuildRequest.RequestingPeriod,
                new ReportTargetCollection(
                    new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.One),
                    new[] { onlineDataReportBuildRequest.UnitId }),
                reportTemplateInfo.ReportSettings,
                reportTemplateInfo.ReportColumns,
                reportTypeInfo.ReportDataSourceType,
                reportTemplateInfo.CustomCultureName,
                reportTemplateInfo.CustomUiCultureName,
                reportTemplateInfo.CustomTimezoneOlsonId);

            ReportsModel.Instance.RequestReport(reportRequestInfo, null);
        }

        /// <summary>
        /// Lets callers refresh both commands when conditions this class does not observe have
        /// changed, such as ScoutServerConnection.Instance.IsConnected, which the can-execute
        /// checks read.
        /// </summary>
        public void VerifyIfCommandsAvailable()
        {
            BuildTrackCommand.RaiseCanExecuteChanged();
            BuildReportCommand.RaiseCanExecuteChanged();
        }

        private static QuickReportTypeInfo[] ConvertToQuickReportTypeInfos(IReadOnlyList<ReportTypeInfo> reportTypeInfos)
        {
            // An empty array rather than null is returned, so AvailableReports then sets
            // SelectedReport to null.
            if (reportTypeInfos == null || reportTypeInfos.Count == 0)
            {
                return new QuickReportTypeInfo[0];
            }

            var quickReportTypeInfos = new List<QuickReportTypeInfo>();
            foreach (var reportTypeInfo in reportTypeInfos)
            {
                // Null entries are skipped, so the result can be shorter than the input.
                if (reportTypeInfo != null)
                {
                    var quickReportTypeInfo = new QuickReportTypeInfo()
                    {
                        Description = reportTypeInfo.Description,
                        ReportTypeId = reportTypeInfo.ReportTypeId,
                        Title = reportTypeInfo.Title,
                        ReportDataSourceType = reportTypeInfo.DataSourceType,
                        ReportTemplateInfo = GetTemplateForReportBuild(
                            reportTypeInfo.Templates, reportTypeInfo.StandardTemplateId, reportTypeInfo.QuickBuildTemplateId),
                    };

                    quickReportTypeInfos.Add(quickReportTypeInfo);
                }
            }

            return quickReportTypeInfos.ToArray();
        }

        /// <summary>
        /// Chooses the template in this order: the one matching quickBuildTemplateId, then the one
        /// matching standardTemplateId, then the first in the list. Example: templates A, B, C with
        /// standard id B and no quick-build match returns B. With neither id matching, it returns
        /// A.
        /// </summary>
        private static ReportSettingsTemplateInfo GetTemplateForReportBuild(
            IReadOnlyList<ReportSettingsTemplateInfo> templates,
            Guid? standardTemplateId,
            Guid? quickBuildTemplateId)
        {
            // With no templates the result is null, and CanBuildReport then keeps that report from
            // being built.
            if (templates == null || templates.Count == 0)
            {
                return null;
            }

            ReportSettingsTemplateInfo quickBuildTemplate = null;
            ReportSettingsTemplateInfo standardTemplate = null;

            foreach (var template in templates)
            {
                if (template != null)
                {
                    // If several templates share an id, the last one matching wins, because the
                    // loop keeps overwriting the variable.
                    if (standardTemplateId != null && standardTemplateId == template.Id)
                    {
                        standardTemplate = template;
                    }

                    if (quickBuildTemplateId != null && quickBuildTemplateId == template.Id)
                    {
                        quickBuildTemplate = template;
                    }
                }
            }

            if (quickBuildTemplate != null)
            {
                return quickBuildTemplate;
            }
            if (standardTemplate != null)
            {
                return standardTemplate;
            }
            else
            {
                return templates[0];
            }
        }

        private bool CanBuildTrack()
        {
            // Unlike CanBuildReport, this also requires the day limit to hold.
            return CanBuild && IsValid && IsTrackDurationInLimits() && ScoutServerConnection.Instance.IsConnected;
        }

        private bool CanBuildReport(OnlineDataReportBuildRequest reportBuildRequest)
        {
            // A report whose type had no usable template can never be built.
            if (reportBuildRequest?.QuickReportTypeInfo?.ReportTemplateInfo == null)
            {
                return false;
            }

            return CanBuild && IsValid && ScoutServerConnection.Instance.IsConnected;
        }

        private bool IsTrackDurationInLimits()
        {
            if (_maxTrackDurationLimitDays == null)
            {
                return true;
            }

            // Compares calendar dates only. Example: with a limit of 7, Jan 1 23:00 to Jan 8 01:00
            // counts as 7 days and is within the limit.
            return (_endDateTime.Date - _beginDateTime.Date).TotalDays <= _maxTrackDurationLimitDays.Value;
        }

        private void OnReportTypeInfosChanged(object sender, EventArgs e)
        {
            // The list is fetched again rather than taken from the event, and assigning it resets
            // SelectedReport to the first entry.
            var quickBuildReportTypeInfos = ReportsModel.Instance.GetQuickBuildReportTypeInfos();
            AvailableReports = ConvertToQuickReportTypeInfos(quickBuildReportTypeInfos);
        }

        #endregion
    }
}

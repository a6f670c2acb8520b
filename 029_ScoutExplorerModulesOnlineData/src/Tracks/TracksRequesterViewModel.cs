/*
 * Holds a begin/end date range edited in the UI and keeps it ordered when either end is moved past
 * the other. Missing dates are reported through the validation indexer. The build command is
 * enabled only when CanBuild is set, both dates are present and the server connection is up.
 * Running it wraps the range in a DateTimeRange and raises TrackRequested. The clear command only
 * raises ClearAllTracksRequested. The connection state is read only when the command is
 * re-queried, so the owner calls VerifyIfCommandsAvailable when that state may have changed.
 */
using System;
using System.Windows.Input;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Client.Tracks;

namespace Scout.Explorer.Modules.OnlineData.Tracks
{
    public class TracksRequesterViewModel : ViewModelBase
    {
        #region Fields

        private bool _canBuild;
        private bool _isHidden = true;
        /// <summary>
        /// The default range covers today, from midnight to 23:59:59.
        /// </summary>
        private DateTime? _beginDateTime = DateTime.Now.Date;
        private DateTime? _endDateTime = DateTime.Now.Date.AddDays(+1).AddSeconds(-1);

        private readonly DelegateCommand _buildTrackCommand;
        private readonly DelegateCommand _clearAllTracksCommand;

        #endregion

        #region Constructors

        public TracksRequesterViewModel()
        {
            IsBusy = false;

            _buildTrackCommand = new DelegateCommand(BuildTrack, CanBuildTrack);
            _clearAllTracksCommand = new DelegateCommand(ClearAllTracks);
        }

        #endregion

        #region Properties

        public bool CanBuild
        {
            get { return _canBuild; }
            set
            {
                _canBuild = value;

                // Re-queries CanBuildTrack so the bound button follows this flag.
                _buildTrackCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(() => CanBuild);
            }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                _isHidden = value;

                RaisePropertyChanged(() => IsHidden);
            }
        }

        public DateTime? BeginDateTime
        {
            get { return _beginDateTime; }
            set
            {
                _beginDateTime = value;

                // Keeps the date of the new begin but the old end's time of day, or falls back to
                // begin itself. Example: begin moves to day 5 10:00 while end is day 3 08:00,
                // giving day 5 08:00; that is not after begin, so end becomes day 5 10:00.
                if (IsValid && _beginDateTime.HasValue && _endDateTime.HasValue && _beginDateTime.Value > _endDateTime.Value)
                {
                    var endTimeNewStart = _beginDateTime.Value.Date + _endDateTime.Value.TimeOfDay;
                    _endDateTime = endTimeNewStart > _beginDateTime.Value ? endTimeNewStart : _beginDateTime.Value;

                    RaisePropertyChanged(() => EndDateTime);
                }

                RaisePropertyChanged(() => IsValid);
                // Raising the indexer entry refreshes the bound validation message for this field.
                RaisePropertyChanged(() => this["BeginDateTime"]);

                //Merely to trigger the CanExecuteChanged event of the command
                _buildTrackCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime? EndDateTime
        {
            get { return _endDateTime; }
            set
            {
                _endDateTime = value;

                // Mirrors the BeginDateTime setter. Example: end moves to day 2 09:00 while begin
                // is day 4 07:00, giving day 2 07:00, which is before end, so begin becomes day 2
                // 07:00.
                if (IsValid && _beginDateTime.HasValue && _endDateTime.HasValue && _beginDateTime.Value > _endDateTime.Value)
                {
                    var beginTimeNewEnd = _endDateTime.Value.Date + _beginDateTime.Value.TimeOfDay;
                    _beginDateTime = beginTimeNewEnd < _endDateTime.Value ? beginTimeNewEnd : _endDateTime.Value;

                    RaisePropertyChanged(() => BeginDateTime);
                }

                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => this["EndDateTime"]);

                //Merely to trigger the CanExecuteChanged event of the command
                _buildTrackCommand.RaiseCanExecuteChanged();
            }
        }

        public override bool IsValid
        {
            // Checks only that both dates are present; ordering is maintained by the two setters
            // instead.
            get { return _beginDateTime != null && _endDateTime != null; }
        }

        #region Index

        public override string this[string columnName]
        {
            get
            {
                // Errors from the base validation take precedence over the null-date checks below.
                string result = base[columnName];

                if (!String.IsNullOrEmpty(result))
                    return result;

                if (columnName == "BeginDateTime" && _beginDateTime == null)
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;

                if (columnName == "EndDateTime" && _endDateTime == null)
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;

                return null;
            }
        }
        #endregion

        #endregion

        public event EventHandler<TrackRequestEventArgs> TrackRequested;
        public event EventHandler ClearAllTracksRequested;

        #region ICommands

        public ICommand BuildTrackCommand
        {
            get { return _buildTrackCommand; }
        }

        public ICommand ClearAllTracksCommand
        {
            get { return _clearAllTracksCommand; }
        }

        #endregion

        #region Methods

        private void BuildTrack()
        {
            if (!IsValid)
                return;

            if (BeginDateTime == null || EndDateTime == null)
                return;

            BuildTrack(BeginDateTime.Value, EndDateTime.Value);
        }

        private bool CanBuildTrack()
        {
            // Evaluated each time the command re-queries, so all three conditions are read at that
            // moment.
            return CanBuild && IsValid && ScoutServerConnection.Instance.IsConnected;
        }

        private void ClearAllTracks()
        {
            ClearAllTracksRequested?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The public overload lets callers request a track directly. Reversed ranges and ranges
        /// touching DateTime.MinValue or DateTime.MaxValue raise no event.
        /// </summary>
        public void BuildTrack(DateTime beginDateTime, DateTime endDateTime)
        {
            if (beginDateTime > endDateTime)
                return;

            if (beginDateTime == DateTime.MinValue)
                return;

            if (endDateTime == DateTime.MaxValue)
                return;

            // With no subscribers the request is simply dropped.
            if (TrackRequested == null)
                return;

            TrackRequested(this, new TrackRequestEventArgs()
            {
                Period = new DateTimeRange(beginDateTime, endDateTime)
            });
        }

        /// <summary>
        /// Forces the build command to re-evaluate CanBuildTrack, for example after the server
        /// connection state changes.
        /// </summary>
        public void VerifyIfCommandsAvailable()
        {
            _buildTrackCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}

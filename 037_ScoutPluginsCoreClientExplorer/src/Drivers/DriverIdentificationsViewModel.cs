/*
 * Shows a driver's unit sessions for a chosen time window and lets the user check the driver into
 * a unit by hand. The constructor indexes the available units by id, sets the window to the
 * current day and builds two commands. The request command asks DriversModel for sessions in the
 * window. Its callback turns those sessions into rows and looks up unit names in the index. A
 * successful manual check-in records the unit and time, then requests the sessions again so the
 * list shows the new check-in.
 */
namespace Scout.Plugins.Core.Client.Explorer.Drivers {
    using Infrastructure.Client.Explorer;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;

    using Infrastructure.Client;
    using Infrastructure.Client.Async;
    using Infrastructure.Client.Commands;
    using Infrastructure.Client.Dialog;

    using Plugins.Core.Client.DateHelpers;
    using Plugins.Core.Client.Drivers;
    using Plugins.Core.Drivers;
    using Scout.Infrastructure;

    using ViewModelBase = Infrastructure.Client.ViewModelBase;

    public class DriverIdentificationsViewModel : ViewModelBase {
        private readonly DriverViewModel _driverViewModel;
        /// <summary>
        /// Keyed by unit id and filled in the constructor; both the session lookup and the check-in
        /// dialog read from it.
        /// </summary>
        private Dictionary<int, DriverAvailableUnitViewModel> units;

        public Dictionary<int, DriverAvailableUnitViewModel> Units {
            get { return this.units; }
            set { this.units = value; }
        }

        private DriverAvailableUnitViewModel assignedUnit;

        public DriverAvailableUnitViewModel AssignedUnit {
            get { return this.assignedUnit; }
            private set { this.assignedUnit = value; }
        }

        private DateTime? assignedDateTime;

        public DateTime? AssignedDateTime {
            get { return this.assignedDateTime; }
            private set { this.assignedDateTime = value; }
        }

        public DriverIdentificationsViewModel(ObservableCollection<DriverAvailableUnitViewModel> units, DriverViewModel driverViewModel) {
            this._driverViewModel = driverViewModel;

            var unitDict = new Dictionary<int, DriverAvailableUnitViewModel>();

            // A null units collection makes this foreach throw. When ids repeat, the first item
            // wins: ids 5, 7, 5 give keys 5 and 7, and key 5 holds the first item.
            foreach (DriverAvailableUnitViewModel item in units) {
                if (!unitDict.ContainsKey(item.UnitId)) {
                    unitDict.Add(item.UnitId, item);
                }
            }

            this.Units = unitDict;

            var today = DateTimeHelper.Now.Date;

            this._beginDateTime = today;
            // The default window covers the whole current day, from 00:00:00 to 23:59:59.
            this._endDateTime = today.Add(new TimeSpan(23, 59, 59));

            this._driverSessions = new ObservableCollection<DriverUnitSessionViewModel>();

            this._manualCheckInCommand = new DelegateCommand(this.ManualCheckInCommandExecute, this.ManualCheckInCommandCanExecute);
            this._requestDriverSessionsCommand = new DelegateCommand(this.RequestDriverSessionsCommandExecute, this.RequestDriverSessionsCommandCanExecute);

            // Raised once so that bound controls read the commands' initial CanExecute state.
            this.InvalidateCommands();
        }

        private DateTime _beginDateTime;

        /// <summary>
        /// Keeps begin no later than end. If the new begin passes end, end moves to begin's date
        /// with its old time of day, or to begin itself if that is still earlier. Example: end day1
        /// 06:00 and begin set to day3 08:00 gives a candidate of day3 06:00, which is before
        /// begin, so end becomes day3 08:00.
        /// </summary>
        public DateTime BeginDateTime {
            get { return this._beginDateTime; }
            set {
                if (this._beginDateTime != value) {
                    this._beginDateTime = value;

                    if (this._beginDateTime > this._endDateTime) {
                        DateTime date = this._beginDateTime.Date.Add(this._endDateTime.TimeOfDay);
                        this._endDateTime = date > this._beginDateTime ? date : this._beginDateTime;

                        this.RaisePropertyChanged("EndDateTime");
                    }
                }

                // Raised even when the value did not change.
                this.RaisePropertyChanged("BeginDateTime");
            }
        }

        private DateTime _endDateTime;

        /// <summary>
        /// Mirrors BeginDateTime. If the new end is before begin, begin moves to end's date with
        /// its old time of day, capped at end.
        /// </summary>
        public DateTime EndDateTime {
            get { return this._endDateTime; }
            set {
                if (this._endDateTime != value) {
                    this._endDateTime = value;

                    if (this._beginDateTime > this._endDateTime) {
                        DateTime date = this._endDateTime.Date.Add(this._beginDateTime.TimeOfDay);
                        this._beginDateTime = date < this._endDateTime ? date : this._endDateTime;

                        this.RaisePropertyChanged("BeginDateTime");
                    }
                }

                this.RaisePropertyChanged("EndDateTime");
            }
        }

        private readonly DelegateCommand _manualCheckInCommand;

        public DelegateCommand ManualCheckInCommand {
            get { return this._manualCheckInCommand; }
        }

        private readonly DelegateCommand _requestDriverSessionsCommand;

        public DelegateCommand RequestDriverSessionsCommand {
            get { return this._requestDriverSessionsCommand; }
        }

        /// <summary>
        /// Needs both a driver and a live server connection.
        /// </summary>
        private bool RequestDriverSessionsCommandCanExecute() {
            return this._driverViewModel != null && ScoutServerConnection.Instance.IsConnected;
        }

        private void RequestDriverSessionsCommandExecute() {
            // A missing driver sends id -1. The reply is handled by OnDriverSessionsReceived.
            DriversModel.Instance.GetDriverSessions(new DriverSessionRequest(new[] { this._driverViewModel?.Id ?? -1 }, new DateTimeRange(this.BeginDateTime, this.EndDateTime)), this.OnDriverSessionsReceived);
        }

        private void OnDriverSessionsReceived(DriverUnitSessionCollection sessions) {
            Dictionary<int, DriverAvailableUnitViewModel> units = this.Units;
            // A null or empty reply still replaces the list, so rows from an earlier request don't
            // linger.
            if (sessions?.Sessions == null || sessions.Sessions.Length == 0) {
                this.DriverSessions = new ObservableCollection<DriverUnitSessionViewModel>();
                return;
            }

            var result = new List<DriverUnitSessionViewModel>(sessions.Sessions.Length);

            foreach (DriverUnitSession session in sessions.Sessions) {
                // Skips sessions with no driver or no unit, and sessions that don't overlap the
                // window as it stands now, not as it was when the request went out. A session that
                // only touches a window edge is kept.
                if (session?.DriverId == null || !session.UnitId.HasValue || session.Period.Begin > this.EndDateTime || session.Period.End < this.BeginDateTime) {
                    continue;
                }

                int unitId = session.UnitId.Value;

                var stateNumber = string.Empty;
                string name;
                DriverAvailableUnitViewModel storedUnit;
                // An unknown unit id, or a null entry, gets the resource placeholder as its name
                // and an empty state number.
                if (units.TryGetValue(unitId, out storedUnit) && storedUnit != null) {
                    stateNumber = storedUnit.StateNumber;
                    name = storedUnit.Name;
                } else {
                    name = Properties.Resources.EditDriverViewModel_OnDriverSessionsReceived_objec_is_not_available_;
                }

                // Begin and end are passed twice: as current-culture text for display and as raw
                // DateTime values.
                result.Add(new DriverUnitSessionViewModel(name, stateNumber, session.Period.Begin.ToString(CultureInfo.CurrentCulture), session.Period.End.ToString(CultureInfo.CurrentCulture), session.Period.Begin, session.Period.End));
            }

            // Swapping in a new collection raises DriverSessions, so bindings pick up the new
            // instance.
            this.DriverSessions = new ObservableCollection<DriverUnitSessionViewModel>(result);
        }

        private bool ManualCheckInCommandCanExecute() {
            return this._driverViewModel != null;
        }

        /// <summary>
        /// Opens the check-in dialog with the known units. After a confirmed check-in that the
        /// server accepts, it updates the assigned unit and refreshes the sessions.
        /// </summary>
        private void ManualCheckInCommandExecute() {
            if (this.Units.Count == 0) {
                DialogHelper.ShowMessage(Properties.Resources.ManualCheckInView_NoAvailableUnitsText);
                return;
            }

            // The dialog receives a new collection built from the dictionary's values.
            var viewModel = new ManualCheckInViewModel(this._driverViewModel, new ObservableCollection<DriverAvailableUnitViewModel>(this.Units.Values));
            DialogHelper.ShowWindow(
                new ManualCheckInView {
                    ViewModel = viewModel
                },
                viewModel,
                dialogResult => {
                    // Only an explicit true result goes on; false and null both stop here.
                    if (dialogResult != true) {
                        return;
                    }

                    DriversModel.Instance.SetDriverCheckIn(
                        new DriverCheckinUnitRequest {
                            DriverId = viewModel.DriverId,
                            UnitId = viewModel.UnitId,
                            DateTime = viewModel.CheckInDateTime
                        },
                        result => {
                            // A null reply is ignored without any message. A failed reply shows
                            // its error text through the UI thread.
                            if (result == null) {
                                return;
                            }

                            if (!result.IsSuccess) {
                                ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(ErrorLevel.Error, result.ErrorText));
                                return;
                            }

                            DriverAvailableUnitViewModel unit;
                            // AssignedUnit and AssignedDateTime change only when the chosen unit
                            // id is in the dictionary; otherwise they keep their previous values.
                            if (this.Units.TryGetValue(viewModel.UnitId, out unit) && unit != null) {
                                this.AssignedUnit = unit;
                                this.AssignedDateTime = viewModel.CheckInDateTime;
                            }

                            // The refresh is skipped when there is no server connection.
                            if (this.RequestDriverSessionsCommand.CanExecute()) {
                                this.RequestDriverSessionsCommand.Execute();
                            }
                        });
                });
        }

        private void InvalidateCommands() {
            // Tells bound controls to query each command's CanExecute again.
            this.RequestDriverSessionsCommand.RaiseCanExecuteChanged();
            this.ManualCheckInCommand.RaiseCanExecuteChanged();
        }

        private ObservableCollection<DriverUnitSessionViewModel> _driverSessions;

        public ObservableCollection<DriverUnitSessionViewModel> DriverSessions {
            get { return this._driverSessions; }
            // Private setter: the list is only ever replaced as a whole, never changed item by
            // item from outside.
            private set {
                this._driverSessions = value;
                this.RaisePropertyChanged("DriverSessions");
            }
        }
    }
}

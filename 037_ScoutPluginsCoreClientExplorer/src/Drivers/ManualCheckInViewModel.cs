/*
 * Dialog model for checking a driver in to a unit by hand. The caller supplies the driver and the
 * available units, and the user picks a unit and a check-in time. OK stays disabled until a unit
 * is selected and the time is valid. Both buttons raise Completed, with true or false, after which
 * the caller can read DriverId, UnitId and CheckInDateTime. Header and footer settings are built
 * once here for the dialog host.
 */
using System;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.DateHelpers;
using DriverViewModel = Scout.Plugins.Core.Client.Drivers.DriverViewModel;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    public class ManualCheckInViewModel : ViewModelBase, IDialog
    {
        public DelegateCommand OkCommand => _okCommand;
        public DelegateCommand CancelCommand => _cancelCommand;
        private readonly DelegateCommand _okCommand;
        private readonly DelegateCommand _cancelCommand;
        private ObservableCollection<DriverAvailableUnitViewModel> _units;
        private DriverAvailableUnitViewModel _selectedUnit;
        private DateTime _checkInDateTime;
        private readonly DriverViewModel _driver;
        public event EventHandler<DialogResultEventArgs> Completed;
        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        public ManualCheckInViewModel(DriverViewModel driver, ObservableCollection<DriverAvailableUnitViewModel> units)
        {
            // Starts at the current time, which passes the not-in-the-future rule in
            // IsDateTimeValid.
            _checkInDateTime = DateTimeHelper.Now;
            this._driver = driver;
            Units = units;
            _okCommand = new DelegateCommand(OnOk, CanOk);
            _cancelCommand = new DelegateCommand(OnCancel);

            var buttons = new[]
            {
                DialogButton.CreateOkButton(OkCommand),
                DialogButton.CreateCancelButton(CancelCommand)
            };

            _footerSettings = new DialogFooterSettings(buttons);
            _headerSettings = new DialogHeaderSettings(Plugins.Core.Client.Explorer.Properties.Resources.ManualCheckInView_DialogHeaderCaption);
        }

        public ObservableCollection<DriverAvailableUnitViewModel> Units
        {
            get { return _units; }
            private set { _units = value; }
        }

        public DriverAvailableUnitViewModel SelectedUnit
        {
            get { return _selectedUnit; }
            set
            {
                _selectedUnit = value;
                RaisePropertyChanged(nameof(SelectedUnit));
                // Selecting or clearing a unit changes the result of CanOk, so the OK button's
                // enabled state is refreshed here.
                _okCommand.RaiseCanExecuteChanged();
            }
        }

        public DateTime CheckInDateTime
        {
            get { return _checkInDateTime; }
            set
            {
                // An invalid time shows a message and returns early: the old value is kept and no
                // change notification is raised.
                if (IsDateTimeValid(value))
                {
                    _checkInDateTime = value;
                }
                else
                {
                    DialogHelper.ShowMessage(Properties.Resources.ManualCheckInView_DateTimeValidationText);
                    return;
                }

                RaisePropertyChanged(nameof(CheckInDateTime));
            }
        }

        public bool IsDateTimeValid(DateTime dateTime)
        {
            // A time is valid when it is later than DateTime.MinValue and not after the current
            // time; e.g. a time one minute ahead of now fails. Because the bound is read on each
            // call, a time rejected a moment ago can pass later.
            return dateTime > DateTime.MinValue && dateTime <= DateTimeHelper.Now;
        }

        public string DriverGroupCaption
        {
            get
            {
                // A missing driver or group turns into an empty part, so with both missing the
                // caption is " / ".
                var driverGroupCaption = _driver?.DriversGroup?.Name ?? string.Empty;
                var driverName = _driver?.Name ?? string.Empty;

                return $"{driverGroupCaption} / {driverName}";
            }
        }

        public int DriverId => _driver.Id;

        /// <summary>
        /// Meaningful only once a unit is selected, which CanOk requires before OK can run.
        /// </summary>
        public int UnitId => SelectedUnit.UnitId;

        private void OnOk()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private bool CanOk()
        {
            return _selectedUnit != null && IsDateTimeValid(_checkInDateTime);
        }

        private void OnCancel()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        #region IDialog Members

        public DialogHeaderSettings HeaderSettings => _headerSettings;

        public DialogFooterSettings FooterSettings => _footerSettings;

        #endregion
    }
}

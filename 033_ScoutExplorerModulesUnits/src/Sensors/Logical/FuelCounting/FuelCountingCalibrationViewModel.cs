/*
 * Backs a dialog that derives an impulses-per-litre multiplier for an analog fuel counting sensor.
 * The user picks a measurement interval, and the calculate command requests that sensor's
 * statistics for the unit over the interval and sums the returned point values into ImpulseCount.
 * Dividing ImpulseCount by the entered FuelVolume gives ImpulseCountByLitre, which is clamped to
 * the range 0 to 10000000. Validity flags for the two dates and their interval are shared by
 * IsCalculationValid, which gates CalculateCommand, and by IsValid, which gates OkCommand. OK
 * raises Completed with true and Cancel raises it with null.
 */
using System;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Statistics;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreStatistics.Ss.Analog;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelCounting
{
    /// <summary>
    ///     Represents a ViewModel of the Fuel Counting calibration parameters.
    /// </summary>
    public class FuelCountingCalibrationViewModel: ViewModelBase, IDialog
    {
        #region Private Members

        private UnitViewModel _unit;
        private TerminalProfileDto _terminalProfile;
        private AnalogSensor _analogSensor;

        /// <summary>
        /// Each date keeps its last non-null value in its field. A separate flag records whether
        /// the user cleared it, and the getters return null while the flag is false.
        /// </summary>
        private DateTime? _beginDate;
        private bool _isBeginDateTimeValid;
        private DateTime? _endDate;
        private bool _isEndDateTimeValid;
        private bool _isIntervalValid;

        /// <summary>
        /// ImpulseCountByLitre is recomputed from ImpulseCount divided by _fuelVolume whenever
        /// either of them is set.
        /// </summary>
        private double _fuelVolume;
        private double? _impulseCount;
        private double? _impulseCountByLiter;

        #endregion


        #region Public Properties

        /// <summary>
        ///     Unit associated with the sensor.
        /// </summary>
        public UnitViewModel Unit
        {
            get { return _unit; }
            private set { _unit = value; }
        }

        /// <summary>
        ///     Terminal profile containing settings of parameters of the sensor.
        /// </summary>
        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfile; }
            private set { _terminalProfile = value; }
        }

        /// <summary>
        ///     Analog sensor to calibrate.
        /// </summary>
        public AnalogSensor AnalogSensor
        {
            get { return _analogSensor; }
            private set { _analogSensor = value; }
        }

        #endregion

        #region Bindable Public Properties

        /// <summary>
        ///     Measurement begin date to get sensor statistics from.
        /// </summary>
        public DateTime? BeginDate
        {
            get
            {
                // A cleared date reads as null even though _beginDate still holds the previous
                // value, which the interval checks keep using.
                return _isBeginDateTimeValid ? _beginDate : null;
            }
            set
            {
                // Clearing the date only drops this flag. The stored value and _isIntervalValid
                // are left as they were, so IsValid and IsCalculationValid turn false through the
                // flag alone.
                _isBeginDateTimeValid = value.HasValue;

                // The interval is re-evaluated only when a new value differs from the stored one.
                // Re-entering the same value leaves _isIntervalValid unchanged.
                if (value.HasValue && _beginDate != value.Value)
                {
                    _beginDate = value.Value;
                    _isIntervalValid = true;
                    // Equal begin and end marks the interval invalid. The indexer then reports the
                    // interval error on both date fields.
                    if (_endDate.HasValue && _beginDate == _endDate.Value)
                    {
                        _isIntervalValid = false;
                    }
                    else if (_beginDate > _endDate)
                    {
                        _endDate = _endDate ?? DateTimeHelper.Now;
                        var newEndDate = _beginDate.Value.Date.Add(_endDate.Value.TimeOfDay);
                        _endDate = newEndDate > _beginDate ? newEndDate : _beginDate;
                        RaisePropertyChanged(() => EndDate);
                    }
                }

                RaisePropertyChanged(() => BeginDate);
                RaisePropertyChanged(() => IsCalculationValid);
                // This raises CanExecuteChanged on CalculateCommand. The commands must therefore
                // exist before any date is assigned.
                UpdateCalculationValid();
                // If either date now reads as null, ImpulseCount is cleared, which also clears
                // ImpulseCountByLitre and makes IsValid false.
                ResetImpulseCountIfNeeded();
                RaisePropertyChanged(() => IsValid);
            }
        }
        /// <summary>
        ///     Measurement end date to get sensor statistics to.
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return _isEndDateTimeValid ? _endDate : null;
            }
            set
            {
                _isEndDateTimeValid = value.HasValue;

                // This mirrors BeginDate. When the end moves before the begin, the begin is moved
                // onto the end's day and keeps its own time of day.
                if (value.HasValue && _endDate != value.Value)
                {
                    _endDate = value.Value;
                    _isIntervalValid = true;
                    if (_beginDate.HasValue && _endDate == _beginDate.Value)
                    {
                        _isIntervalValid = false;
                    }
                    else if (_beginDate > _endDate)
                    {
                        // If that would place the begin after the end, the begin is set equal to
                        // the end.
                        _beginDate = _beginDate ?? DateTimeHelper.Now;
                        var newBeginDate = _endDate.Value.Date.Add(_beginDate.Value.TimeOfDay);
                        _beginDate = newBeginDate < _endDate ? newBeginDate : _endDate;
                        RaisePropertyChanged(() => BeginDate);
                    }
                }

                RaisePropertyChanged(() => EndDate);
                RaisePropertyChanged(() => IsCalculationValid);
                UpdateCalculationValid();
                ResetImpulseCountIfNeeded();
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        ///     Indicates if all required information for sensor calibration is entered and valid.
        /// </summary>
        public bool IsCalculationValid
        {
            // Both dates must read as non-null and the interval must not be degenerate before
            // statistics can be requested.
            get { return BeginDate.HasValue && EndDate.HasValue && _isIntervalValid; }
        }

        /// <summary>
        ///     Indicates if the ViewModel is valid.
        /// </summary>
        public override bool IsValid
        {
            // The dialog can be accepted only with a multiplier present and both dates and the
            // interval valid, on top of the base validation.
            get { return base.IsValid && ImpulseCountByLitre.HasValue && _isBeginDateTimeValid && _isEndDateTimeValid && _isIntervalValid; }
        }

        private void UpdateCalculationValid()
        {
            RaisePropertyChanged(() => IsCalculationValid);
            CalculateCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region IDataErrorInfo Members
        /// <summary>
        ///     Gets the validation error for the specified model property.
        /// </summary>
        /// <param name="columnName">The name of the validated property.</param>
        /// <returns>Validation error for the specified model property.</returns>
        public override string this[string columnName]
        {
            // Checks run in a fixed order and the first error found wins. Base errors come first,
            // then the interval error on either date, then a cleared date, then an empty or
            // out-of-range multiplier.
            get 
            {
                var validationError = base[columnName];

                if (!string.IsNullOrEmpty(validationError))
                {
                    return validationError;
                }

                if (columnName == GetPropertyName(() => BeginDate) || columnName == GetPropertyName(() => EndDate))
                {
                    if (!_isIntervalValid)
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeIntervalError;
                    }
                }

                if (columnName == GetPropertyName(() => BeginDate) && !_isBeginDateTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                }

                if (columnName == GetPropertyName(() => EndDate) && !_isEndDateTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeError;
                }

                if (Equals(columnName, GetPropertyName(() => ImpulseCountByLitre)))
                {
                    if (!ImpulseCountByLitre.HasValue)
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }

                    // The range check uses the same bounds that the ImpulseCountByLitre setter
                    // clamps to.
                    if (ImpulseCountByLitre < LowRangeValue || ImpulseCountByLitre > HiRangeValue)
                    {
                        return Scout.Infrastructure.Client.Properties.Resources.Validation_OutOfRangeError;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Fuel Calculation

        /// <summary>
        /// Fuel volume dispensed during the interval. It must be greater than zero for a multiplier
        /// to be computed, so zero or a negative volume clears ImpulseCountByLitre.
        /// </summary>
        public double FuelVolume
        {
            get { return _fuelVolume; }
            set
            {
                _fuelVolume = value;

                RaisePropertyChanged(() => FuelVolume);
                RaisePropertyChanged(() => IsCalculationValid);
                CalculateCommand.RaiseCanExecuteChanged();

                // For example, 5000 counted impulses and 20 litres give a multiplier of 250.
                if (ImpulseCount != null && FuelVolume > 0)
                {
                    ImpulseCountByLitre = ImpulseCount / FuelVolume;
                }
                else
                {
                    ImpulseCountByLitre = null;
                }
            }
        }
        /// <summary>
        /// Sum of the sensor values over the interval. It is set only by the statistics reply or by
        /// clearing a date, and each assignment recomputes the multiplier from the current
        /// FuelVolume.
        /// </summary>
        public double? ImpulseCount
        {
            get { return _impulseCount; }
            private set
            {
                _impulseCount = value;

                RaisePropertyChanged(() => ImpulseCount);

                if (ImpulseCount != null && FuelVolume > 0)
                {
                    ImpulseCountByLitre = ImpulseCount/FuelVolume;
                }
                else
                {
                    ImpulseCountByLitre = null;
                }
            }
        }
        /// <summary>
        /// This runs after every date change, so a cleared date never leaves a multiplier based on
        /// an interval that is no longer shown.
        /// </summary>
        private void ResetImpulseCountIfNeeded()
        {
            if (!BeginDate.HasValue || !EndDate.HasValue)
            {
                ImpulseCount = null;
            }
        }

        #endregion

        #region Calibration parameter

        /// <summary>
        ///     Indicates the lower border of allowed range of values.
        /// </summary>
        public double LowRangeValue
        {
            get { return 0; }
        }

        /// <summary>
        ///     Indicates the upper border of allowed range of values.
        /// </summary>
        public double HiRangeValue
        {
            get { return 10000000; }
        }

        /// <summary>
        ///     Impulses count by litre.
        /// </summary>
        public double? ImpulseCountByLitre
        {
            get { return _impulseCountByLiter; }
            set
            {
                // A null value passes both comparisons unchanged, because lifted comparisons with
                // null are false. So null is stored as is.
                if (value < LowRangeValue)
                {
                    value = LowRangeValue;
                }
                if (value > HiRangeValue)
                {
                    value = HiRangeValue;
                }

                _impulseCountByLiter = value;

                RaisePropertyChanged(() => ImpulseCountByLitre);
                RaisePropertyChanged(() => IsValid);
                OkCommand.RaiseCanExecuteChanged();
                // Every assignment marks the model as changed, including those that happen
                // indirectly through date, volume or impulse count updates.
                IsChanged = true;
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        ///     Gets the command to calculate the impulse count.
        /// </summary>
        public DelegateCommand CalculateCommand { get; set; }

        /// <summary>
        ///     Gets the command to accept changes and close the dialog.
        /// </summary>
        public DelegateCommand OkCommand { get; set; }

        /// <summary>
        ///     Gets the command to cancel changes and close the dialog.
        /// </summary>
        public DelegateCommand CancelCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        ///     Creates an instance of FuelCountingCalibrationViewModel.
        /// </summary>
        /// <param name="unit">Unit associated with the sensor.</param>
        /// <param name="terminalProfile">Terminal profile containing settings of parameters of the sensor.</param>
        /// <param name="analogSensor">Analog sensor to calibrate.</param>
        /// <param name="impulseCountByLiter">Impulse counter multiplier.</param>
        public FuelCountingCalibrationViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile,
            AnalogSensor analogSensor, double? impulseCountByLiter)
        {
            // All flags start true so that the first date assignments are not reported as errors.
            _isBeginDateTimeValid = _isEndDateTimeValid = _isIntervalValid = true;

            // The commands are created before the dates are assigned, because the date setters and
            // ImpulseCountByLitre raise CanExecuteChanged on them.
            CalculateCommand = new DelegateCommand(OnCalculate, () => IsCalculationValid);
            OkCommand = new DelegateCommand(OnOk, () => IsValid);
            CancelCommand = new DelegateCommand(OnCancel);

            FooterSettings = new DialogFooterSettings(
                new DialogButton[] {DialogButton.CreateOkButton(OkCommand, true), DialogButton.CreateCancelButton(CancelCommand, true)});

            HeaderSettings = new DialogHeaderSettings(Resources.FuelCountingCalibration_Title);

            AnalogSensor = analogSensor;
            Unit = unit;
            TerminalProfile = terminalProfile;

            var now = DateTimeHelper.Now;
            BeginDate = now.Date;
            // The default interval covers the current day, from midnight to one second before the
            // next midnight.
            EndDate = now.Date.AddDays(1).AddSeconds(-1);

            // Assigned after the dates are set, because setting one date while the other is still
            // empty clears the multiplier. The initial multiplier passes through the clamp in
            // ImpulseCountByLitre and marks the model as changed.
            ImpulseCountByLitre = impulseCountByLiter;
        }
        #endregion

        #region Command handlers
        /// <summary>
        /// Returns silently if the unit, either date or the sensor is missing. Otherwise it marks
        /// the model busy and asks for the sensor's raw values over the chosen interval.
        /// </summary>
        private void OnCalculate()
        {
            var unit = Unit;
            if (unit == null) return;
            var beginDate = BeginDate;
            var endDate = EndDate;
            if (!beginDate.HasValue || !endDate.HasValue) return;
            var analogSensor = AnalogSensor;
            if (analogSensor == null) return;

            var calibrationDefinition = new SensorDefinition(analogSensor.SensorType, analogSensor.Number, SensorValueFormat.Value);

            IsBusy = true;

            StatisticsModel.Instance.RequestSensorsStatistics(
                unit.UnitId, 
                new DateTimeRange(beginDate.Value, endDate.Value),
                new[] {calibrationDefinition})
                .ContinueWith(task =>
                {
                    // A failed or cancelled request is handled as a reply without statistics, so
                    // IsBusy is cleared and the task's exception is observed.
                    var sensorsStatistics = task.Exception == null && !task.IsCanceled ? task.Result : null;
                    // A missing statistics reply is passed on as null through the null-conditional
                    // call.
                    var statistics = AnalogSensorStatistics.GetSensorValues(sensorsStatistics?.FindSensor(calibrationDefinition));
                    OnStatisticsReceived(statistics);
                });
        }

        /// <summary>
        /// The statistics continuation may run off the UI thread, so all state changes are
        /// marshalled to the UI thread here. IsBusy is cleared on every path.
        /// </summary>
        private void OnStatisticsReceived(AnalogSensorStatistics statistics)
        {
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                IsBusy = false;
                if (statistics == null || statistics.Points == null)
                {
                    // A reply without statistics or points clears the count, and with it the
                    // multiplier.
                    ImpulseCount = null;
                }
                else
                {
                    // A reply with no points has no pulses. The message is shown and the previous
                    // ImpulseCount is kept unchanged.
                    if (statistics.Points.Length == 0)
                    {
                        DialogHelper.ShowMessage(Resources.FuelCountingCalibration_ThereAreNoImpulsesMessage);
                        return;
                    }

                    var impulseCount = GetImpulseCount(statistics);
                    // Any total whose absolute value is below 1, such as 0.4 or -0.5, is treated
                    // as no impulses. The previous ImpulseCount is kept.
                    if (Math.Abs(impulseCount - 0) < 1)
                    {
                        DialogHelper.ShowMessage(Resources.FuelCountingCalibration_ThereAreNoImpulsesMessage);
                        return;
                    }

                    ImpulseCount = impulseCount;
                }
            });
        }

        /// <summary>
        /// Adds up the value of every statistics point. Null statistics or null points give 0.
        /// </summary>
        private static double GetImpulseCount(AnalogSensorStatistics statistics)
        {
            if (statistics == null || statistics.Points == null)
            {
                return 0;
            }

            var impulseCount = 0.0;
            foreach (var value in statistics.Points)
            {
                impulseCount += value.Value;
            }
            return impulseCount;
        }

        private void OnOk()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var handler = Completed;
            if (handler != null)
            {
                // True marks the dialog as accepted.
                handler(this, new DialogResultEventArgs(true));
            }
        }

        private void OnCancel()
        {
            var handler = Completed;
            if (handler != null)
            {
                // Null marks the dialog as cancelled rather than rejected.
                handler(this, new DialogResultEventArgs(null));
            }
        }

        #endregion

        #region IDialog implementation

        /// <summary>
        /// Raised once per OK or Cancel command execution, with the dialog result.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// Set once in the constructor to the fuel counting calibration title.
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get; private set; }

        /// <summary>
        /// Set once in the constructor with the OK and Cancel buttons bound to OkCommand and
        /// CancelCommand.
        /// </summary>
        public DialogFooterSettings FooterSettings { get; private set; }
        #endregion
    }
}

/*
 * Edits a fuel-counting logical sensor: the user picks an analog sensor from the terminal profile,
 * sets the impulses per liter and a min/max range, or runs a calibration dialog. The numeric
 * setters clamp to 0..10,000,000, write the value through to the wrapped FuelCountingSensor and
 * set IsChanged. They then refresh either validation or the calibration command. A placeholder
 * entry at index 0 of AvailableSensors stands for no counting sensor and disables calibration.
 * Calibration results come back through the ImpulseCountByLiter setter, so they are clamped the
 * same way.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelCounting
{
    public class FuelCountingSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Placeholder with a null sensor; choosing it clears CountingSensor on the wrapped sensor
        /// and makes CanCalibrate return false.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly FuelCountingSensor _fuelCountingSensor;

        private ObservableCollection<SensorViewModel> _availableSensors;

        private SensorViewModel _selectedSensor;

        private double? _impulseCountByLiter;

        private double? _minValue;

        private double? _maxValue;

        private DelegateCommand _calibrationCommand;

        private UnitViewModel _unit;

        private TerminalProfileDto _terminalProfile;

        public UnitViewModel Unit
        {
            get { return _unit; }
            private set { _unit = value; }
        }

        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfile; }
            private set { _terminalProfile = value; }
        }

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get { return _availableSensors; }
            private set { _availableSensors = value; }
        }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                {
                    return;
                }

                // A null selection, such as a cleared combo box, is stored as the placeholder.
                _selectedSensor = value ?? _emptySensor;
                // An entry whose Sensor is not an AnalogSensor also leaves CountingSensor null,
                // because of the as cast.
                _fuelCountingSensor.CountingSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;
                IsChanged = true;
                // This also runs during construction, before CalibrationCommand exists, which is
                // why the helper checks for null.
                RaiseCalibrationCanExecuteChanged();
            }
        }

        public double? ImpulseCountByLiter
        {
            get { return _impulseCountByLiter; }
            set
            {
                // Clamping example: -5 becomes 0 and 20,000,000 becomes 10,000,000; a null value
                // compares false both times and passes through unchanged.
                if (value < LowRangeValue)
                {
                    value = LowRangeValue;
                }

                if (value > HiRangeValue)
                {
                    value = HiRangeValue;
                }

                _impulseCountByLiter = value;

                // Null fails this check, so clearing the field changes only the local copy and the
                // wrapped sensor keeps its previous value.
                if (value >= LowRangeValue && value <= HiRangeValue)
                {
                    _fuelCountingSensor.ImpulseCountByLiter = value;
                }

                RaisePropertyChanged("ImpulseCountByLiter");
                IsChanged = true;
                RaiseCalibrationCanExecuteChanged();
            }
        }

        /// <summary>
        /// Shared lower bound for the clamping and range checks of all three numeric properties.
        /// </summary>
        public double LowRangeValue
        {
            get { return 0; }
        }

        public double HiRangeValue
        {
            get { return 10000000; }
        }

        public double? MinValue
        {
            get { return _minValue; }
            set
            {
                if (value < LowRangeValue)
                {
                    value = LowRangeValue;
                }

                if (value > HiRangeValue)
                {
                    value = HiRangeValue;
                }

                _minValue = value;

                if (value >= LowRangeValue && value <= HiRangeValue)
                {
                    _fuelCountingSensor.MinValue = value;
                }

                RaisePropertyChanged("MinValue");
                // Both are raised because each one's error depends on the other through the
                // MinValue > MaxValue check in the indexer.
                RaisePropertyChanged("MaxValue");
                IsChanged = true;
                Validate();
            }
        }

        public double? MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (value < LowRangeValue)
                {
                    value = LowRangeValue;
                }

                if (value > HiRangeValue)
                {
                    value = HiRangeValue;
                }

                _maxValue = value;

                if (value >= LowRangeValue && value <= HiRangeValue)
                {
                    _fuelCountingSensor.MaxValue = value;
                }

                RaisePropertyChanged("MinValue");
                RaisePropertyChanged("MaxValue");
                IsChanged = true;
                Validate();
            }
        }

        public DelegateCommand CalibrationCommand
        {
            get { return _calibrationCommand; }
            set { _calibrationCommand = value; }
        }

        public FuelCountingSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, FuelCountingSensor fuelCountingSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _fuelCountingSensor = fuelCountingSensor;
            _emptySensor = new SensorViewModel(null, true);
            // Missing stored values show as 0 here, but the wrapped sensor keeps null until a
            // setter runs.
            _minValue = fuelCountingSensor.MinValue ?? 0;
            _maxValue = fuelCountingSensor.MaxValue ?? 0;
            _impulseCountByLiter = fuelCountingSensor.ImpulseCountByLiter ?? 0;

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // The placeholder goes first, so it is what FirstOrDefault picks below.
            AvailableSensors.Insert(0, _emptySensor);

            // An existing counting sensor is matched by Equals against the wrapped profile
            // sensors; with no counting sensor, the first entry, the placeholder, is chosen.
            SelectedSensor = fuelCountingSensor.CountingSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(fuelCountingSensor.CountingSensor)) : AvailableSensors.FirstOrDefault();

            CalibrationCommand = new DelegateCommand(OnCalibration, CanCalibrate);
        }

        void OnCalibration()
        {
            // A null impulse count is passed as 0, as the starting value for calibration.
            var viewModel = new FuelCountingCalibrationViewModel(Unit, TerminalProfile, (AnalogSensor)SelectedSensor.Sensor, ImpulseCountByLiter ?? 0);

            DialogHelper.ShowWindow(new FuelCountingCalibrationView { Model = viewModel }, viewModel, dialogResult =>
            {
                // Only an explicit true result is applied; false or null leaves the value as it
                // is.
                if (dialogResult == true)
                {
                    ImpulseCountByLiter = viewModel.ImpulseCountByLitre;
                }
            });
        }

        bool CanCalibrate()
        {
            return SelectedSensor != _emptySensor;
        }

        private void RaiseCalibrationCanExecuteChanged()
        {
            if (CalibrationCommand != null)
            {
                CalibrationCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Called by the view on each Loaded event, so every listed sensor re-raises its property
        /// notifications and the bindings show current values.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }

        private void Validate()
        {
            // A null column name matches none of the three checks in the indexer, so IsValid here
            // comes from base[null] alone.
            IsValid = this[null] == null;
        }

        /// <summary>
        /// Gives per-property error text for binding validation, and names not handled here fall
        /// through to the base class. Example: MinValue 50 and MaxValue 20 give the out-of-range
        /// message for both properties.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "MinValue")
                {
                    if (MinValue < LowRangeValue || MinValue > HiRangeValue)
                    {
                        return Resources.Validation_OutOfRangeError;
                    }

                    if (MinValue > MaxValue)
                    {
                        return Resources.Validation_OutOfRangeError;
                    }
                }

                if (columnName == "MaxValue")
                {
                    if (MaxValue < LowRangeValue || MaxValue > HiRangeValue)
                    {
                        return Resources.Validation_OutOfRangeError;
                    }

                    if (MinValue > MaxValue)
                    {
                        return Resources.Validation_OutOfRangeError;
                    }
                }

                if (columnName == "ImpulseCountByLiter")
                {
                    if (ImpulseCountByLiter < LowRangeValue || ImpulseCountByLiter > HiRangeValue)
                    {
                        return Resources.Validation_OutOfRangeError;
                    }
                }

                return base[columnName];
            }
        }
    }
}

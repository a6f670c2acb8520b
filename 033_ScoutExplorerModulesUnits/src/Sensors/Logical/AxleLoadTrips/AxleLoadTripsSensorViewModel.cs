/*
 * View model for an axle-load-trips logical sensor. The user picks an analog defining sensor and
 * sets lower and upper analog thresholds, and each setter writes its value straight into the
 * AxleLoadTripsSensor given to the constructor. Both thresholds are clamped to 0..65535 and kept
 * so that lower does not exceed upper. Validity depends only on a real defining sensor being
 * chosen, and is reported through IsValid and the column indexer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.AxleLoadTrips;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AxleLoadTrips
{
    public sealed class AxleLoadTripsSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Shared by all instances as the no-sensor entry; validity checks compare against it with
        /// HasSameSensor rather than by reference.
        /// </summary>
        private static readonly SensorViewModel EmptySensor;
        private readonly AxleLoadTripsSensor _axleLoadTripsSensor;
        private ObservableCollection<SensorViewModel> _availableDefiningSensors;
        private SensorViewModel _selectedDefiningSensor;
        private double? _analogRangeLowerThreshold;
        private double? _analogRangeUpperThreshold;
        static AxleLoadTripsSensorViewModel()
        {
            EmptySensor = new SensorViewModel(null, true);
        }

        /// <summary>
        /// Bounds and defaults used by the threshold setters: min and max are 0 and 65535 for both
        /// thresholds, and the defaults are 1500 for lower and 2500 for upper.
        /// </summary>
        public double AnalogRangeUpperThresholdMaxValue
        {
            get { return 65535; }
        }

        public double AnalogRangeUpperThresholdMinValue
        {
            get { return 0; }
        }

        public double AnalogRangeUpperThresholdDefaultValue
        {
            get { return 2500; }
        }

        public double AnalogRangeLowerThresholdMaxValue
        {
            get { return 65535; }
        }

        public double AnalogRangeLowerThresholdMinValue
        {
            get { return 0; }
        }

        public double AnalogRangeLowerThresholdDefaultValue
        {
            get { return 1500; }
        }

        public AxleLoadTripsSensorViewModel(TerminalProfileDto terminalProfile, AxleLoadTripsSensor axleLoadTripsSensor)
        {
            if (terminalProfile == null)
            {
                throw new ArgumentNullException("terminalProfile");
            }
            if (axleLoadTripsSensor == null)
            {
                throw new ArgumentNullException("axleLoadTripsSensor");
            }
            _axleLoadTripsSensor = axleLoadTripsSensor;
            // The empty entry comes first, then the profile's analog sensors with nulls dropped,
            // ordered by Number.
            List<SensorViewModel> analogSensorList =
                new List<SensorViewModel>
                {
                    EmptySensor
                };
            analogSensorList.AddRange(
                terminalProfile.SensorsSettings.GetAnalogSensors()
                    .Where(sensor => sensor != null)
                    .OrderBy(sensor => sensor.Number)
                    .Select(s => new SensorViewModel(s, true))
                );
            AvailableDefiningSensors = new ObservableCollection<SensorViewModel>(analogSensorList);
            
            // Restores the assigned sensor by equality; if none is assigned or it is not in the
            // list, the empty entry is selected, which leaves the view model invalid.
            if (_axleLoadTripsSensor.DefiningSensor != null)
            {
                SelectedDefiningSensor = AvailableDefiningSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_axleLoadTripsSensor.DefiningSensor));
            }
            if (SelectedDefiningSensor == null)
            {
                SelectedDefiningSensor = EmptySensor;
            }

            // Lower is set first while the upper field is still null, so its cap against upper is
            // skipped; the upper setter then raises itself to at least lower. Example: a stored
            // lower of 3000 and no stored upper gives lower 3000, and the upper default of 2500 is
            // raised to 3000.
            AnalogRangeLowerThreshold = _axleLoadTripsSensor.AnalogRangeLowerThreshold ?? AnalogRangeLowerThresholdDefaultValue;
            AnalogRangeUpperThreshold = _axleLoadTripsSensor.AnalogRangeUpperThreshold ?? AnalogRangeUpperThresholdDefaultValue;
        }

        public ObservableCollection<SensorViewModel> AvailableDefiningSensors
        {
            get { return _availableDefiningSensors; }
            set { _availableDefiningSensors = value; }
        }

        public SensorViewModel SelectedDefiningSensor
        {
            get { return _selectedDefiningSensor; }
            set
            {
                _selectedDefiningSensor = value;
                // Only a real sensor is written to the model and marks a change; choosing the
                // empty entry leaves the model's DefiningSensor as it was, but notifications still
                // fire so validation messages update.
                if (SelectedDefiningSensorIsValid)
                {
                    _axleLoadTripsSensor.DefiningSensor = _selectedDefiningSensor.Sensor as AnalogSensor;
                    IsChanged = true;
                }
                RaisePropertyChanged("SelectedDefiningSensor");
                RaiseIsValidChanged();
            }
        }

        /// <summary>
        /// True only when a non-null entry is selected whose sensor differs from the empty entry's.
        /// </summary>
        public bool SelectedDefiningSensorIsValid
        {
            get
            {
                var selected = _selectedDefiningSensor;
                if (selected == null)
                {
                    return false;
                }
                return !selected.HasSameSensor(EmptySensor);
            }
        }

        /// <summary>
        /// Null and empty selections give the same not-empty message; a valid selection gives null.
        /// </summary>
        public string SelectedDefiningSensorInvalidText
        {
            get
            {
                var selected = _selectedDefiningSensor;
                if (selected == null)
                {
                    return Resources.AxleLoadTripsSensor_SelectedDefiningSensor_NotEmptyValidation;
                }
                if (selected.HasSameSensor(EmptySensor))
                {
                    return Resources.AxleLoadTripsSensor_SelectedDefiningSensor_NotEmptyValidation;
                }
                return null;
            }
        }

        public double? AnalogRangeLowerThreshold
        {
            get { return _analogRangeLowerThreshold; }
            set
            {
                // Null becomes the default, then the value is clamped to 0..65535 and finally
                // capped at the current upper threshold. Example: 70000 becomes 65535, then with
                // upper at 2500 it becomes 2500.
                if (value == null)
                {
                    value = AnalogRangeLowerThresholdDefaultValue;
                }
                if (value < AnalogRangeLowerThresholdMinValue)
                {
                    value = AnalogRangeLowerThresholdMinValue;
                }
                else if (value > AnalogRangeLowerThresholdMaxValue)
                {
                    value = AnalogRangeLowerThresholdMaxValue;
                }
                if (AnalogRangeUpperThreshold != null && value > AnalogRangeUpperThreshold)
                {
                    value = AnalogRangeUpperThreshold;
                }
                _analogRangeLowerThreshold = value;
                _axleLoadTripsSensor.AnalogRangeLowerThreshold = _analogRangeLowerThreshold;
                // Marks a change even when the resulting value equals the previous one.
                IsChanged = true;
                RaisePropertyChanged("AnalogRangeLowerThreshold");
            }
        }

        public double? AnalogRangeUpperThreshold
        {
            get { return _analogRangeUpperThreshold; }
            set
            {
                // Mirror of the lower setter: null gives 2500, the value is clamped to 0..65535,
                // then raised to the lower threshold. Example: -10 becomes 0, then with lower at
                // 1500 it becomes 1500.
                if (value == null)
                {
                    value = AnalogRangeUpperThresholdDefaultValue;
                }
                if (value < AnalogRangeUpperThresholdMinValue)
                {
                    value = AnalogRangeUpperThresholdMinValue;
                }
                else if (value > AnalogRangeUpperThresholdMaxValue)
                {
                    value = AnalogRangeUpperThresholdMaxValue;
                }
                if (AnalogRangeLowerThreshold != null && value < AnalogRangeLowerThreshold)
                {
                    value = AnalogRangeLowerThreshold;
                }
                _analogRangeUpperThreshold = value;
                _axleLoadTripsSensor.AnalogRangeUpperThreshold = _analogRangeUpperThreshold;
                IsChanged = true;
                RaisePropertyChanged("AnalogRangeUpperThreshold");
            }
        }

        /// <summary>
        /// The threshold setters never leave an out-of-range value, so only the defining sensor
        /// decides validity.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return SelectedDefiningSensorIsValid;
            }
        }

        public override string this[string columnName]
        {
            get
            {
                // A null column name asks about the whole object; "SelectedDefiningSensor" returns
                // its message when invalid; any other column has no error and gets null.
                switch (columnName) {
                    case null:
                        if (IsValid) {
                            return null;
                        }
                        return Resources.AxleLoadTripsSensor_NotValid;
                    case "SelectedDefiningSensor":
                        if (SelectedDefiningSensorIsValid) {
                            return null;
                        }
                        return SelectedDefiningSensorInvalidText;
                }
                return null;
            }
        }
    }
}

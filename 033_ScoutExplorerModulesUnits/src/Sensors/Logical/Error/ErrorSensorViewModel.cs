/*
 * Lets the user link an ErrorSensor to one of the terminal profile's analog sensors, or to none.
 * The constructor builds the choice list with a placeholder entry at index 0 meaning no sensor. It
 * then selects the entry that matches the sensor's current analog sensor. Each new selection is
 * written directly into the ErrorSensor and sets IsChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Error;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Error
{
    public class ErrorSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Placeholder with a null Sensor; selecting it sets the ErrorSensor's analog sensor to
        /// null.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly ErrorSensor _errorSensor;

        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ErrorSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, ErrorSensor errorSensor)
        {
            Unit = unit;

            TerminalProfile = terminalProfile;

            _errorSensor = errorSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // If no entry equals the current analog sensor, FirstOrDefault returns null. Since the
            // field is still null, the setter returns at once and SelectedSensor remains null.
            // Without a current sensor, the placeholder is chosen.
            SelectedSensor = errorSensor.AnalogSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(errorSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
        }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                // Reference comparison: re-selecting the current entry neither writes to the
                // sensor nor sets IsChanged.
                if (_selectedSensor == value) return;

                _selectedSensor = value ?? _emptySensor;

                // The placeholder becomes null. Other entries' Sensor values are cast with as to
                // AnalogSensor.
                _errorSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;

                RaisePropertyChanged("SelectedSensor");
            }
        }

        public void UpdateSensors()
        {
            // Every entry re-raises all its property notifications, refreshing bound views in
            // place.
            foreach (var availableSensor in AvailableSensors) availableSensor.RaiseAllPropertiesChanged();
        }

    }
}

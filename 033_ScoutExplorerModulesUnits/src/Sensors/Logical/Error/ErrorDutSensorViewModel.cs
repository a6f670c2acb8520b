/*
 * Lets the user link an ErrorDutSensor to one of the terminal profile's analog sensors, or to
 * none. The constructor builds the choice list with a placeholder entry at index 0 that stands for
 * no sensor. It then selects the entry that matches the sensor's current analog sensor. Each new
 * selection is written straight back into the ErrorDutSensor and marks the view model as changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ErrorDut;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Error
{
    public class ErrorDutSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Placeholder whose Sensor is null; selecting it clears the ErrorDutSensor's analog
        /// sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly ErrorDutSensor _errorDutSensor;

        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ErrorDutSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, ErrorDutSensor errorDutSensor)
        {
            Unit = unit;

            TerminalProfile = terminalProfile;

            _errorDutSensor = errorDutSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // If no entry equals the current analog sensor, FirstOrDefault returns null. That
            // equals the still-unset field, so the setter returns early and SelectedSensor stays
            // null. With no current sensor, the placeholder at index 0 is chosen.
            SelectedSensor = errorDutSensor.AnalogSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(errorDutSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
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
                // The comparison is by reference, so selecting the same entry again writes nothing
                // and leaves IsChanged untouched.
                if (_selectedSensor == value) return;

                _selectedSensor = value ?? _emptySensor;

                // The placeholder maps to null. Any other entry's Sensor is cast with as to
                // AnalogSensor.
                _errorDutSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;

                RaisePropertyChanged("SelectedSensor");
            }
        }

        public void UpdateSensors()
        {
            // Each entry re-raises notifications for all its properties, so bindings to the list
            // refresh without rebuilding it.
            foreach (var availableSensor in AvailableSensors) availableSensor.RaiseAllPropertiesChanged();
        }

    }
}

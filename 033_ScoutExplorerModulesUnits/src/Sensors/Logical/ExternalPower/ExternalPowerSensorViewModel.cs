/*
 * Lets the user link an ExternalPowerSensor to one of the terminal profile's discrete sensors, or
 * to none. The constructor lists the discrete sensors behind a placeholder at index 0 that means
 * no sensor. It then selects the entry equal to the sensor's current discrete sensor. Changing
 * SelectedSensor writes the choice straight into the ExternalPowerSensor and sets IsChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ExternalPower;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ExternalPower
{
    public class ExternalPowerSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Placeholder with a null Sensor; selecting it clears the discrete sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly ExternalPowerSensor _externalPowerSensor;
        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                // The entries are compared by reference, so choosing the current entry again does
                // nothing.
                if (_selectedSensor == value) return;

                // A null value from outside is replaced by the placeholder, so after a real
                // assignment the field is never null.
                _selectedSensor = value ?? _emptySensor;

                // The placeholder maps to null. Other entries' Sensor values are cast with as to
                // DiscreteSensor.
                _externalPowerSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;

                IsChanged = true;

                RaisePropertyChanged("SelectedSensor");
            }
        }

        public ExternalPowerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, ExternalPowerSensor externalPowerSensor)
        {
            Unit = unit;

            TerminalProfile = terminalProfile;

            _externalPowerSensor = externalPowerSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // If nothing matches the current discrete sensor, FirstOrDefault returns null. Because
            // the field is also null, the setter exits early and SelectedSensor stays null. With
            // no current sensor, index 0, the placeholder, is chosen.
            SelectedSensor = externalPowerSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(externalPowerSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            // Makes each entry re-raise all property notifications so bound views update without
            // rebuilding the list.
            foreach (var availableSensor in AvailableSensors) availableSensor.RaiseAllPropertiesChanged();
        }
    }
}

/*
 * Lets a user choose which discrete sensor from a terminal profile drives an emergency-lighting
 * logical sensor. The constructor builds the choices from the profile's discrete sensors, puts an
 * empty entry first, and preselects the entry matching the sensor already assigned. Setting
 * SelectedSensor writes the choice straight into the wrapped EmergencyLightingSensor and sets
 * IsChanged. UpdateSensors re-raises property notifications on every choice.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.EmergencyLighting;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EmergencyLighting
{
    public class EmergencyLightingSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        private readonly SensorViewModel _emptySensor;
        private readonly EmergencyLightingSensor _emergencyLightingSensor;

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;

                // A null value maps to the empty entry. Choosing the empty entry sets
                // DiscreteSensor to null, and the `as` cast also gives null for a sensor that is
                // not a DiscreteSensor.
                _selectedSensor = value ?? _emptySensor;
                _emergencyLightingSensor.DiscreteSensor = _selectedSensor != _emptySensor  ?
                    _selectedSensor.Sensor as Plugins.Core.Sensors.Base.DiscreteSensor : null;

                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public EmergencyLightingSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile,
            EmergencyLightingSensor emergencyLightingSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _emergencyLightingSensor = emergencyLightingSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors =
                new ObservableCollection<SensorViewModel>(
                    terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // Index 0 puts the empty entry first, which the fallback FirstOrDefault below picks.
            AvailableSensors.Insert(0, _emptySensor);

            // This goes through the setter, so it also sets IsChanged during construction. If
            // nothing matches, the null result equals the still-null field and the setter returns
            // early.
            SelectedSensor = _emergencyLightingSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(
                    item =>
                        item != null && item.Sensor != null && item.Sensor.Equals(_emergencyLightingSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (SensorViewModel sensorDecoratorViewModel in AvailableSensors)
            {
                sensorDecoratorViewModel.RaiseAllPropertiesChanged();
            }

        }
    }
}

/*
 * Lets the user choose which analog sensor of the terminal profile feeds an accelerate/brake
 * logical sensor. The choices are the profile's analog sensors, preceded by an empty entry that
 * stands for no sensor. Selecting an entry writes the chosen sensor straight into the logical
 * sensor and marks the model changed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.AccelBrake;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AccelBrake
{
    public class AccelBrakeSensorViewModel : LogicalSensorViewModel
    {
        private readonly SensorViewModel _emptySensor;
        private readonly AccelBrakeSensor _accelBrakeSensor;
        private SensorViewModel _selectedSensor;

        public AccelBrakeSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, AccelBrakeSensor accelBrakeSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _accelBrakeSensor = accelBrakeSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(TerminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // The empty entry sits at index 0, so it becomes the default choice when the logical
            // sensor has no analog sensor.
            AvailableSensors.Insert(0, _emptySensor);

            // Assigning through the property runs its setter, which writes the selection back to
            // the logical sensor and sets IsChanged during construction.
            SelectedSensor = _accelBrakeSensor.AnalogSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_accelBrakeSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
        }

        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // A null selection falls back to the empty entry, which then clears the logical
                // sensor's analog sensor.
                _selectedSensor = value != null ? value : _emptySensor;
                _accelBrakeSensor.AnalogSensor = (_selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null);
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

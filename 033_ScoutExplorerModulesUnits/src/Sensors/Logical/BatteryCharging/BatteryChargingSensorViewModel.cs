/*
 * Lets the user choose which discrete sensor of a terminal profile feeds a battery-charging
 * logical sensor. The constructor lists the profile's discrete sensors behind a leading empty
 * entry and selects the one equal to the sensor already assigned. Each later selection is written
 * straight back into the BatteryCharingSensor and marks the model changed. UpdateSensors re-raises
 * every entry's notifications so bound views refresh.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.BatteryCharging;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BatteryCharging
{
    public class BatteryChargingSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Entry with no sensor that stands for "none"; choosing it clears DiscreteSensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly BatteryCharingSensor _batteryChargingSensor;

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                if (_selectedSensor == value)
                    return;
                _selectedSensor = value ?? _emptySensor;
                // The as cast stores null if the chosen entry's sensor is not a DiscreteSensor.
                _batteryChargingSensor.DiscreteSensor = (_selectedSensor != _emptySensor) ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public BatteryChargingSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, BatteryCharingSensor batteryChargingSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _batteryChargingSensor = batteryChargingSensor;
            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(
                terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // If the assigned sensor matches no entry, FirstOrDefault gives null, which equals the
            // still-null field, so the setter returns early: SelectedSensor stays null and
            // IsChanged is not set. Otherwise IsChanged becomes true during construction.
            SelectedSensor = (batteryChargingSensor.DiscreteSensor != null)
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(batteryChargingSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var item in AvailableSensors)
                item.RaiseAllPropertiesChanged();
        }
    }
}

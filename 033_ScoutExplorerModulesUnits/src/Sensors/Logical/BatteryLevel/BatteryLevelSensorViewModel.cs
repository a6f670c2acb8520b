/*
 * Lets the user choose which analog sensor of a terminal profile supplies a battery-level logical
 * sensor. The constructor lists the profile's analog sensors after a leading empty entry and
 * preselects the match for the sensor already assigned. The SelectedSensor setter pushes every
 * change into the BatteryLevelSensor and sets IsChanged. UpdateSensors re-raises all notifications
 * on each entry for the bound view.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.BatteryLevel;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BatteryLevel
{
    public class BatteryLevelSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Sensorless entry meaning "none"; selecting it sets AnalogSensor to null.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly BatteryLevelSensor _batteryLevelSensor;

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;
                // A null value is stored as the empty entry.
                _selectedSensor = value ?? _emptySensor;
                // The as cast stores null if the chosen entry's sensor is not an AnalogSensor.
                _batteryLevelSensor.AnalogSensor = (_selectedSensor != _emptySensor) ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.AnalogSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public BatteryLevelSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, BatteryLevelSensor batteryLevelSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _batteryLevelSensor = batteryLevelSensor;
            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(
                terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // With no assigned sensor, the first entry, which is the empty one, is chosen. An
            // assigned sensor found in no entry gives null, which the setter ignores, so
            // SelectedSensor stays null.
            SelectedSensor = (batteryLevelSensor.AnalogSensor != null)
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(batteryLevelSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var item in AvailableSensors)
                item.RaiseAllPropertiesChanged();
        }
    }
}

/*
 * Builds a picker of a terminal profile's analog sensors, with an empty entry at the top, and
 * writes the picked sensor back into the GSM level sensor. The constructor fills the list and then
 * sets the first selection through the SelectedSensor setter, which also marks the model changed.
 * UpdateSensors makes each entry re-notify its bindings.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.GsmLevel;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.GsmLevel
{
    public class GsmLevelSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// The placeholder entry at index 0 stands for no sensor, and choosing it clears the analog
        /// sensor.
        /// </summary>
        readonly SensorViewModel _emptySensor;
        readonly GsmLevelSensor _gsmLevelSensor;
        SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // A null assignment falls back to the placeholder, so once the constructor has run
                // the property never holds null.
                _selectedSensor = value ?? _emptySensor;
                // The cast yields null if the chosen entry's sensor is not an AnalogSensor.
                _gsmLevelSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public GsmLevelSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, GsmLevelSensor gsmLevelSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _gsmLevelSensor = gsmLevelSensor;

            
            _emptySensor = new SensorViewModel(null, true);
            var senorsList = terminalProfile.SensorsSettings.GetAnalogSensors().Select(s=>new SensorViewModel(s, true)).ToList();
            senorsList.Insert(0,_emptySensor);
            AvailableSensors = new ObservableCollection<SensorViewModel>(senorsList);


            // If the stored analog sensor is not in the list, the search returns null and the
            // setter falls back to the placeholder.
            SelectedSensor = _gsmLevelSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(
                    item => item != null && item.Sensor != null && item.Sensor.Equals(_gsmLevelSensor.AnalogSensor)) :
                    AvailableSensors.FirstOrDefault();
            
        }

        public void UpdateSensors()
        {
            foreach (SensorViewModel sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

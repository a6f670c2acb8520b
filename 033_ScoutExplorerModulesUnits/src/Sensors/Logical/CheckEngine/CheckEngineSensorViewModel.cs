/*
 * Binds a check engine sensor to one of the terminal profile's discrete sensors or to none,
 * writing every accepted choice straight into the wrapped CheckEngineSensor. The constructor
 * builds the choices with a shared empty entry at index 0 and selects the current input through
 * the same setter.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.CheckEngine;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.CheckEngine
{
    public class CheckEngineSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        private readonly SensorViewModel _emptySensor;
        private readonly CheckEngineSensor _checkEngineSensor;
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // Null is mapped to the empty entry, and only after the equality check, so null is
                // ignored while the field is still null.
                _selectedSensor = value ?? _emptySensor;
                // The empty entry clears the input. Any other sensor is kept only if it is a
                // DiscreteSensor.
                _checkEngineSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSpeedSensor");
            }
        }

        public CheckEngineSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, CheckEngineSensor checkEngineSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _checkEngineSensor = checkEngineSensor;
            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(TerminalProfile.SensorsSettings.GetDiscreteSensors()
                .Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // An unassigned input selects the empty entry at index 0. An input missing from the
            // profile yields null, which leaves the selection unset.
            SelectedSensor = _checkEngineSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_checkEngineSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            // Notifies every entry so that displays bound to the items update.
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

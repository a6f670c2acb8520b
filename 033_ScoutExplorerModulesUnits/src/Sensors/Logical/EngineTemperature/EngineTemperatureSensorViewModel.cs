/*
 * Binds an engine-temperature sensor to one of the terminal profile's analog sensors. The list is
 * a placeholder meaning none, followed by the profile's analog sensors. Each selection is written
 * into the wrapped EngineTemperatureSensor and marks IsChanged. The constructor preselects the
 * current source before the view sees the model.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineTemperature;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.Client.Sensors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineTemperature
{
    /// <summary>
    ///   Engine temperature sensor.
    /// </summary>
    public class EngineTemperatureSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (ReferenceEquals(_selectedSensor, value))
                    return;

                _selectedSensor = value ?? _emptySensor;
                
                // Choosing the placeholder clears AnalogSensor; any other entry stores its sensor
                // cast to AnalogSensor.
                _engineTemperatureSensor.AnalogSensor = ReferenceEquals(_selectedSensor, _emptySensor) ? null : _selectedSensor.Sensor as AnalogSensor;

                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        public EngineTemperatureSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, EngineTemperatureSensor engineTemperatureSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _engineTemperatureSensor = engineTemperatureSensor;

            // Must exist before SelectedSensor is assigned below, because the setter maps null to
            // it.
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(
                terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            
            AvailableSensors.Insert(0, _emptySensor);

            // Equals, not reference identity, matches the stored sensor to its list entry; when
            // nothing matches, FirstOrDefault yields null and the setter turns that into the
            // placeholder.
            SelectedSensor = (_engineTemperatureSensor.AnalogSensor != null) ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_engineTemperatureSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Re-raises every property on each entry so bindings re-read them.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }

        private readonly EngineTemperatureSensor _engineTemperatureSensor;
        private readonly SensorViewModel _emptySensor;
        private SensorViewModel _selectedSensor;
    }
}

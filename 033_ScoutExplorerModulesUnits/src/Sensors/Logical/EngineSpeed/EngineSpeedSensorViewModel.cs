/*
 * Lets the user bind an engine-speed sensor to one of the terminal profile's analog sensors and
 * set its critical speed. Each edit is written straight into the wrapped EngineSpeedSensor and
 * sets IsChanged. The choice list is a placeholder entry meaning no sensor, followed by the
 * profile's analog sensors. The constructor preselects the entry for the current analog source,
 * and the view calls UpdateSensors after loading.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineSpeed;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineSpeed
{
    /// <summary>
    ///   Engine Speed sensor.
    /// </summary>
    public class EngineSpeedSensorViewModel : LogicalSensorViewModel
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

                // Null is turned into the placeholder, so after the first assignment the selection
                // is never null.
                _selectedSensor = value ?? _emptySensor;
                
                _engineSpeedSensor.AnalogSensor = ReferenceEquals(_selectedSensor, _emptySensor) ? null : _selectedSensor.Sensor as AnalogSensor;

                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        public String CriticalSpeed
        {
            get { return _engineSpeedSensor.CriticalSpeed.ToString(CultureInfo.InvariantCulture); }
            set
            {
                int criticalSpeed;
                // Empty, non-numeric or negative text stores 0: "1200" gives 1200, while "-5" or
                // "abc" gives 0, and the getter then reads back the stored number.
                _engineSpeedSensor.CriticalSpeed = (!string.IsNullOrEmpty(value) && Int32.TryParse(value, out criticalSpeed) && criticalSpeed >= 0) ? criticalSpeed : 0;

                IsChanged = true;

                RaisePropertyChanged(nameof(CriticalSpeed));
            }
        }

        public EngineSpeedSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, EngineSpeedSensor engineSpeedSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            
            _emptySensor = new SensorViewModel(null, true);

            _engineSpeedSensor = engineSpeedSensor;

            AvailableSensors = new ObservableCollection<SensorViewModel>(
                terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            
            AvailableSensors.Insert(0, _emptySensor);

            // This goes through the setter, so AnalogSensor is written back and IsChanged is set.
            // With no current sensor, index 0 (the placeholder) is chosen. An unmatched sensor
            // makes FirstOrDefault return null, which the setter also maps to the placeholder.
            SelectedSensor = (_engineSpeedSensor.AnalogSensor != null) ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_engineSpeedSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
        
        private readonly EngineSpeedSensor _engineSpeedSensor;
        private readonly SensorViewModel _emptySensor;
        private SensorViewModel _selectedSensor;
    }
}

/*
 * Lets the user choose which analog sensor of a terminal profile feeds a temperature sensor. The
 * constructor lists the profile's analog sensors behind a leading empty entry and preselects the
 * one the temperature sensor already holds. Each later change of SelectedSensor is written
 * straight into that temperature sensor and sets IsChanged. UpdateSensors, called when the view
 * loads, refreshes the bindings of every listed entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Temperature;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Temperature
{
    public class TemperatureSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Wraps no sensor and sits at index 0 of AvailableSensors; selecting it, or assigning
        /// null, clears the temperature sensor's analog link.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly TemperatureSensor _temperatureSensor;
        private ObservableCollection<SensorViewModel> _availableSensors;
        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get { return _availableSensors; }
            private set { _availableSensors = value; }
        }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;

                _selectedSensor = value ?? _emptySensor;
                // The link is stored only when the chosen entry holds an AnalogSensor; any other
                // sensor type makes the cast yield null.
                _temperatureSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        // Constructors

        public TemperatureSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, TemperatureSensor temperatureSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _temperatureSensor = temperatureSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors =
                new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);


            // When no listed entry equals the stored sensor, the lookup gives null, which equals
            // the still-null field, so the setter returns early and the selection stays null.
            SelectedSensor = _temperatureSensor.AnalogSensor != null
                                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_temperatureSensor.AnalogSensor))
                                : AvailableSensors.FirstOrDefault();
        }

        // Public methods

        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
                sensor.RaiseAllPropertiesChanged();
        }


    }
}

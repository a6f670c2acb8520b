/*
 * Binds a breaking system sensor to one of the terminal profile's discrete sensors, or to none.
 * The constructor fills the choices from the profile with an empty entry first, then preselects
 * the sensor's current input through the SelectedSensor setter. That setter writes each new choice
 * straight into the wrapped BreakSystemSensor and sets IsChanged, including during construction.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.BreakSystem;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BreakSystem
{
    /// <summary>
    /// The breaking system sensor viewmodel.
    /// </summary>
    public class BreakSystemSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// The unit associated with the sensor.
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// The terminal profile.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// An empty sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        
        /// <summary>
        /// The break system sensor.
        /// </summary>
        private readonly BreakSystemSensor _breakSystemSensor;

        /// <summary>
        /// The available sensors.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// The selected sensor.
        /// </summary>
        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // This reference check also stops an initial null lookup result: the field starts
                // as null, so no assignment happens and SelectedSensor stays null.
                if (_selectedSensor == value) return;
                // This maps a null choice to the empty entry, so the model is cleared rather than
                // left pointing at the previous sensor.
                _selectedSensor = value ?? _emptySensor;
                // The empty entry is recognised by reference and maps to no input. Any selected
                // sensor that is not a DiscreteSensor also becomes null.
                _breakSystemSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSpeedSensor");
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BreakSystemSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, BreakSystemSensor breakSystemSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _breakSystemSensor = breakSystemSensor;
            // SensorViewModel over null is the "none" choice shared by the list and the setter.
            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(TerminalProfile.SensorsSettings
                .GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // Putting the empty entry at index 0 makes it the fallback that FirstOrDefault returns
            // when the sensor has no input yet.
            AvailableSensors.Insert(0, _emptySensor);
            // The match uses Equals on the profile sensors, so the stored input must equal one of
            // them to be preselected.
            SelectedSensor = _breakSystemSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_breakSystemSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            // Refreshes the binding for every choice, including the empty entry.
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

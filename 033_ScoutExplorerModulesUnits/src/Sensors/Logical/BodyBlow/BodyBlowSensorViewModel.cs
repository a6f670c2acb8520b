/*
 * Binds a body blow sensor to one of the terminal profile's analog sensors, or to none. The
 * constructor lists those sensors behind a shared empty entry at index 0 and selects the one
 * matching the sensor's current input. Each accepted change of SelectedSensor is written straight
 * into the wrapped BodyBlowSensor and sets IsChanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.BodyBlow;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BodyBlow
{
    /// <summary>
    /// The body blow sensor viewmodel.
    /// </summary>
    public class BodyBlowSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// An empty sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        /// <summary>
        /// The body blow sensor.
        /// </summary>
        private readonly BodyBlowSensor _bodyBlowSensor;

        /// <summary>
        /// The selected sensor.
        /// </summary>
        private SensorViewModel _selectedSensor;

        /// <summary>
        /// The unit associated with the sensor.
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// The terminal profile.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// The available sensors.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BodyBlowSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, BodyBlowSensor bodyBlowSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _bodyBlowSensor = bodyBlowSensor;
            // This instance stands for "no sensor", and the setter compares against it by
            // reference, so it must stay the one inserted into the list.
            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(TerminalProfile.SensorsSettings
                .GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // With no input assigned, FirstOrDefault yields the empty entry at index 0. If the
            // assigned input is not in the profile, the lookup gives null, and because the field
            // is still null the setter returns early, leaving AnalogSensor untouched.
            SelectedSensor = _bodyBlowSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_bodyBlowSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// The selected sensor.
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // A null from the view becomes the empty entry, so the field is never null after a
                // first real assignment.
                _selectedSensor = value ?? _emptySensor;
                // Choosing the empty entry clears the input, and a non-analog sensor also ends up
                // as null through the as cast.
                _bodyBlowSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSpeedSensor");
            }
        }

        public void UpdateSensors()
        {
            // Raises change notifications for every entry so that views bound to the items
            // refresh.
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

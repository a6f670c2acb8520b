/*
 * Lets a user pick which analog sensor from the terminal profile feeds an axle-weight logical
 * sensor. The constructor builds the choice list with an empty entry first, then preselects the
 * analog sensor already linked. Each later selection writes the chosen analog sensor, or null for
 * the empty entry, straight into the wrapped sensor object and marks the view model changed.
 * UpdateSensors only re-raises notifications on the listed entries.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.AxleWeight;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AxleLoad
{
    public class AxleWeightSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Sentinel entry meaning "no sensor"; the setter compares against it by reference.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly AxleWeightSensor _axleWeightSensor;

        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // Reselecting the current entry returns early, leaving IsChanged and notifications
                // untouched.
                if (_selectedSensor == value)
                    return;

                // A null selection coming from the view is stored as the empty entry.
                _selectedSensor = value ?? _emptySensor;

                // The empty entry unlinks the analog sensor by writing null; any other entry links
                // its sensor cast to AnalogSensor.
                _axleWeightSensor.AnalogSensor = (_selectedSensor != _emptySensor)
                                                                   ? _selectedSensor.Sensor as AnalogSensor
                                                                   : null;
                IsChanged = true;
                RaisePropertyChanged(() => SelectedSensor);
            }
        }

        public AxleWeightSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, AxleWeightSensor axleWeightSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _axleWeightSensor = axleWeightSensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(
                                            terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // Index 0 makes the empty entry the default choice when no sensor is linked.
            AvailableSensors.Insert(0, _emptySensor);

            SelectedSensor = (_axleWeightSensor.AnalogSensor != null) 
                             ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_axleWeightSensor.AnalogSensor))
                             : AvailableSensors.FirstOrDefault();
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

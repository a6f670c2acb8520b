/*
 * Binds a MainBeamSensor to one discrete sensor chosen from a terminal profile. AvailableSensors
 * holds a placeholder entry first, followed by one wrapper per discrete sensor in the profile. The
 * constructor preselects the wrapper whose Sensor equals the beam sensor's current DiscreteSensor.
 * Later accepted selections update that DiscreteSensor at once and set IsChanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.MainBeam
{
    public class MainBeamSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Entry with a null Sensor that stands for no sensor; choosing it sets DiscreteSensor to
        /// null.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam.MainBeamSensor _mainBeamSensor;

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // We don't want to do nothing if value equals to selected sensor
                if (_selectedSensor == value) return;
                // Null is turned into the placeholder, so this setter never stores a null
                // selection.
                _selectedSensor = value ?? _emptySensor;
                // Write-through to the domain sensor. The placeholder becomes null, and a Sensor
                // that is not a DiscreteSensor also becomes null through the as cast.
                _mainBeamSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Scout.Plugins.Core.Sensors.Base.DiscreteSensor : null;
                IsChanged = true;
                
                RaisePropertyChanged("SelectedSensor");
            }
        }

        /// <summary>
        /// The placeholder is inserted at index 0 after the profile's sensors are wrapped. The
        /// preselection then goes through the SelectedSensor setter, matching with Equals, or
        /// taking the first entry when no sensor is set.
        /// </summary>
        public MainBeamSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, Scout.Plugins.Core.Sensors.LogicalSensors.MainBeam.MainBeamSensor mainBeamSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _mainBeamSensor = mainBeamSensor;

            // Creating empty sensor item. It will be inserted to the list of available sensors
            _emptySensor =  new SensorViewModel(null, true);

            // Creating collection of available sensors.
            AvailableSensors = new ObservableCollection<SensorViewModel>(
                from s in terminalProfile.SensorsSettings.GetDiscreteSensors()
                select new SensorViewModel(s, true)
                );

            // Inserting empty sensor as the 1st item.
            AvailableSensors.Insert(0, _emptySensor);

            // Setting selected sensor
            SelectedSensor = _mainBeamSensor.DiscreteSensor != null 
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor!= null && item.Sensor.Equals(_mainBeamSensor.DiscreteSensor)) 
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Refreshes the bindings of every entry by raising all its property notifications, without
        /// rebuilding AvailableSensors.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
    }
}

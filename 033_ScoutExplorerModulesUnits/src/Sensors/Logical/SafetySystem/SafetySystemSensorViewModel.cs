/*
 * Lets the user bind a safety system logical sensor to one of the terminal profile's discrete
 * sensors, or to none. The constructor builds the choice list from the profile and puts a "no
 * sensor" placeholder at its head. It then preselects the entry matching the sensor's current
 * discrete source. Each later change of SelectedSensor is written straight into the wrapped
 * SafetySystemSensor and marks the model as changed. UpdateSensors refreshes the entries' bindings
 * without rebuilding the list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.SafetySystem;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SafetySystem
{
    public class SafetySystemSensorViewModel : LogicalSensorViewModel
    {
        private readonly SensorViewModel _emptySensor;
        private readonly SafetySystemSensor _safetySytemSensor;
        private SensorViewModel _selectedSensor;

        #region Properties

        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;

                // A null assignment falls back to the placeholder, so once the setter passes its
                // guard the field is never null.
                _selectedSensor = value ?? _emptySensor;

                // Choosing the placeholder clears the link. An entry whose Sensor is not a
                // DiscreteSensor also gives null through the as cast.
                this._safetySytemSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.DiscreteSensor : null;

                IsChanged = true;

                RaisePropertyChanged("SelectedSensor");
            }
        }

        #endregion

        #region Constructors

        public SafetySystemSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, SafetySystemSensor safetySytemSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _safetySytemSensor = safetySytemSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));

            AvailableSensors.Insert(0, _emptySensor);

            // Entries without a Sensor are skipped. If none equals the bound sensor, the result is
            // null, which matches the still-null field, so the setter returns and SelectedSensor
            // stays null. A successful preselection also sets IsChanged.
            SelectedSensor = safetySytemSensor.DiscreteSensor != null
                                 ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(safetySytemSensor.DiscreteSensor))
                                 : AvailableSensors.FirstOrDefault();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises change notifications on every entry so bindings reread their data; entries are
        /// neither added nor removed.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (SensorViewModel sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }

        #endregion

    }
}

/*
 * View model for an alert button logical sensor. It lists the terminal profile's discrete sensors
 * behind a leading empty entry for the user to pick from, and writes the pick straight into the
 * AlertButtonSensor passed in. The constructor builds the list and selects the sensor already
 * assigned. The view calls UpdateSensors on load to refresh every entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.AlertButton;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AlertButton
{
    public class AlertButtonSensorViewModel : LogicalSensorViewModel
    {
        #region Properties

        UnitViewModel _unit;
        public UnitViewModel Unit
        {
            get { return _unit; }
            private set { _unit = value; }
        }
        TerminalProfileDto _terminalProfile;
        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfile; }
            private set{_terminalProfile = value;}
        }

        /// <summary>
        /// Placeholder meaning no sensor; it wraps a null sensor and sits at index 0 of
        /// AvailableSensors.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private ObservableCollection<SensorViewModel> _availableSensors;
        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get
            {
                return _availableSensors;
            }
            private set
            {
                _availableSensors = value;
            }
        }

        private readonly AlertButtonSensor _alertButtonSensor;
        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }

            set
            {
                if (_selectedSensor == value) return;
                // A null choice falls back to the empty entry. Choosing the empty entry, or a
                // sensor that is not a DiscreteSensor, clears the alert button's DiscreteSensor.
                _selectedSensor = value ?? _emptySensor;
                _alertButtonSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Scout.Plugins.Core.Sensors.Base.DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        #endregion

        #region Constructor

        public AlertButtonSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, AlertButtonSensor alertButtonSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _alertButtonSensor = alertButtonSensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);
            // With no sensor assigned, this picks index 0, the empty entry; otherwise it looks for
            // the list entry whose sensor equals the assigned one.
            SelectedSensor = _alertButtonSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_alertButtonSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
        }

        #endregion

        public void UpdateSensors()
        {
            foreach (var sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
    }
}

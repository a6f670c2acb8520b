/*
 * Presents a dipped/high beam logical sensor's settings by wrapping a DippedBeamSensor and letting
 * the user pick which discrete sensor from the terminal profile feeds it. The constructor lists
 * the profile's discrete sensors behind a sentinel no-sensor entry at index 0 and selects the
 * entry matching the current assignment. The SelectedSensor setter writes the choice back into the
 * wrapped sensor and sets IsChanged.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.DippedBeam;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.DippedBeam
{
    /// <summary>
    /// Описывает ViewModel для отображения настроек датчика ближнего/дальнего света
    /// </summary>
    public class DippedBeamSensorViewModel : LogicalSensorViewModel
    {
        #region Fields
        private SensorViewModel _selectedSensor;
        /// <summary>
        /// Sentinel entry meaning no sensor; choosing it stores null as the discrete sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly DippedBeamSensor _dippedBeamSensor;
        #endregion
        #region Properties
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }
        /// <summary>
        /// Выбранный датчик ближнего/дальнего света
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // Null is turned into the sentinel, so the list always shows a selection after a
                // real assignment.
                _selectedSensor = value ?? _emptySensor;
                // The sentinel maps to null; other entries map to their sensor if it is a
                // DiscreteSensor, otherwise to null.
                _dippedBeamSensor.DiscreteSensor = _selectedSensor != _emptySensor
                    ? _selectedSensor.Sensor as DiscreteSensor
                    : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }
        #endregion
        #region ctor
        public DippedBeamSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, DippedBeamSensor dippedBeamSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _dippedBeamSensor = dippedBeamSensor;
            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // At index 0 the sentinel is both the first option and the default pick.
            AvailableSensors.Insert(0, _emptySensor);
            // If the assigned sensor matches no entry, FirstOrDefault returns null, which equals
            // the still-null field, so the setter returns early and SelectedSensor stays null.
            SelectedSensor = _dippedBeamSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_dippedBeamSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Re-raises every property notification on each list entry so bound views refresh their
        /// display.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
        #endregion
    }
}

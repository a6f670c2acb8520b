/*
 * Edits a logical speed sensor by letting the user pick which analog sensor from the terminal
 * profile defines it. The constructor builds the choice list with a placeholder first entry and
 * then selects the current defining sensor. Each change to the selection or to the statistics flag
 * is written straight into the wrapped sensor and marks the model changed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.LogicalSpeed;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlowSummary
{
    public class LogicalSpeedSensorViewModel : LogicalSensorViewModel
    {
        #region Properties

        public UnitViewModel Unit { get; private set; }

        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;

        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                // Reassigning the current item returns early, so neither IsChanged nor the change
                // notification fires.
                if (_selectedSensor == value)
                    return;

                // A null value is replaced by the placeholder, and choosing the placeholder clears
                // DefiningSensor.
                _selectedSensor = value ?? _emptySensor;
                // The as cast gives null if the chosen sensor is not an AnalogSensor.
                _logicalSensor.DefiningSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;
                this.IsChanged = true;
                this.RaisePropertyChanged("SelectedSensor");
            }
        }

        public bool UseForStatistics
        {
            get { return _logicalSensor.UseForStatistics; }
            set
            {
                _logicalSensor.UseForStatistics = value;
                this.RaisePropertyChanged("UseForStatistics");
                this.IsChanged = true;
            }
        }

        #endregion // Properties

        #region Constructors

        readonly SensorViewModel _emptySensor;
        readonly LogicalSpeedSensor _logicalSensor;

        public LogicalSpeedSensorViewModel( UnitViewModel unit,
                                            TerminalProfileDto terminalProfile,
                                            LogicalSpeedSensor logicalSensor)
        {
            this.Unit = unit;
            this.TerminalProfile = terminalProfile;
            _logicalSensor = logicalSensor;

            // This entry has no sensor and stands for no defining sensor; SelectedSensor tells it
            // apart by reference.
            _emptySensor = new SensorViewModel(null, true);
            this.AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            this.AvailableSensors.Insert(0, _emptySensor);

            // If DefiningSensor matches no entry, FirstOrDefault returns null, which equals the
            // still-null backing field, so the setter returns early and SelectedSensor stays null.
            // When an entry is found, the setter sets IsChanged during construction.
            this.SelectedSensor = logicalSensor.DefiningSensor != null ? this.AvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(logicalSensor.DefiningSensor)) : this.AvailableSensors.FirstOrDefault();
        }

        #endregion // Constructors

        #region Functions

        /// <summary>
        /// Re-raises every property notification on each listed sensor so bound views refresh
        /// without the list being rebuilt.
        /// </summary>
        public void UpdateSensors()
        {
            foreach(var item in this.AvailableSensors)
                item.RaiseAllPropertiesChanged();
        }

        #endregion // Functions
    }
}

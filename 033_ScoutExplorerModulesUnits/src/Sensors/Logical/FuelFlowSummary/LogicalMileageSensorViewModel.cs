/*
 * Binds a LogicalMileageSensor's settings to the editor. The terminal profile's analog sensors,
 * headed by an empty entry, form a pick list. The chosen entry sets the wrapped sensor's
 * DefiningSensor, and UseForStatistics is passed straight through. Every setter marks the model as
 * changed. The list must exist before the constructor selects from it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.LogicalMileage;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlowSummary
{
    public class LogicalMileageSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Means "no defining sensor". It stays first in the list and is matched by reference.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly LogicalMileageSensor _logicalSensor;
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // Null falls back to the empty entry, so a set never stores null.
                _selectedSensor = value ?? _emptySensor;
                // Picking the empty entry, or a sensor that is not an AnalogSensor, clears
                // DefiningSensor to null.
                _logicalSensor.DefiningSensor = _selectedSensor != _emptySensor
                    ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.AnalogSensor
                    : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public bool UseForStatistics
        {
            get { return _logicalSensor.UseForStatistics; }
            set
            {
                _logicalSensor.UseForStatistics = value;
                RaisePropertyChanged("UseForStatistics");
                IsChanged = true;
            }
        }

        public LogicalMileageSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, LogicalMileageSensor logicalSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _logicalSensor = logicalSensor;
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings
                .GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);

            // Matches the saved DefiningSensor by Equals. If it is missing from the list, null
            // equals the unset field, so the setter returns and nothing changes. Otherwise the
            // empty entry is chosen.
            SelectedSensor = _logicalSensor.DefiningSensor != null
                ? AvailableSensors.FirstOrDefault(
                    item => item?.Sensor != null && item.Sensor.Equals(_logicalSensor.DefiningSensor))
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Updates the view-models with sensor instance
        /// </summary>
        public void UpdateSensors()
        {
            // Re-raises all notifications on each entry so the bound list refreshes.
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

/*
 * Lets the user pick which analog sensor of a terminal profile feeds an AccuracySensor. The
 * constructor lists the profile's analog sensors behind a leading empty entry and selects the one
 * equal to the sensor's current input. Each later selection is written back to the sensor and sets
 * IsChanged. UpdateSensors, called by the view on load, refreshes the entries' bindings.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Accidents;
using Scout.Plugins.Core.Sensors.LogicalSensors.Accuracy;
using Scout.Plugins.Core.TerminalProfiles;
using AnalogSensor = Scout.Plugins.Core.Sensors.Base.AnalogSensor;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Accuracy
{
    public class AccuracySensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Placeholder entry with no sensor, meaning none is selected.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly AccuracySensor _accuracySensor;

        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // Compares references, so only the same entry object is skipped.
                if (_selectedSensor == value) return;

                _selectedSensor = value ?? _emptySensor;
                // Choosing the empty entry clears AnalogSensor; a non-analog sensor also yields
                // null through the as cast.
                _accuracySensor.AnalogSensor = _selectedSensor == _emptySensor ? null : _selectedSensor.Sensor as AnalogSensor;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public AccuracySensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, AccuracySensor accuracySensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _accuracySensor = accuracySensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors()
                                                                     .Select(s => new SensorViewModel(s, true)));
            // Placed first so FirstOrDefault selects it when no analog sensor is assigned.
            AvailableSensors.Insert(0, _emptySensor);

            // Goes through the setter, so construction already writes the selection back and sets
            // IsChanged.
            SelectedSensor = _accuracySensor.AnalogSensor != null
                              ? AvailableSensors.FirstOrDefault(
                                  item => item != null && item.Sensor != null && item.Sensor.Equals(_accuracySensor.AnalogSensor))
                              : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var availableSensor in AvailableSensors)
                availableSensor.RaiseAllPropertiesChanged();
        }
    }
}

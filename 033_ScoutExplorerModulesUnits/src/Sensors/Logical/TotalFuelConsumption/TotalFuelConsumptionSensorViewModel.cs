/*
 * Lets the user choose which analog sensor of a terminal profile feeds a total fuel consumption
 * sensor. The constructor wraps each of the profile's analog sensors in a SensorViewModel, puts an
 * empty entry first and preselects the entry matching the sensor already linked. Setting
 * SelectedSensor writes the choice straight into the total fuel consumption sensor and sets
 * IsChanged. UpdateSensors re-raises change notifications on every listed entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.TotalFuelConsumption;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TotalFuelConsumption
{
    public class TotalFuelConsumptionSensorViewModel : LogicalSensorViewModel
    {
        private readonly SensorViewModel _emptySensor;
        private readonly TotalFuelConsumptionSensor _totalFuelConsumptionSensor;
        private ObservableCollection<SensorViewModel> _availableSensors;
        private SensorViewModel _selectedSensor;

        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get { return _availableSensors; }
            private set { _availableSensors = value; }
        }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;

                // A null assignment selects the leading empty entry rather than leaving the field
                // null.
                _selectedSensor = value ?? _emptySensor;
                _totalFuelConsumptionSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        // Constructors

        public TotalFuelConsumptionSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, TotalFuelConsumptionSensor totalFuelConsumptionSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _totalFuelConsumptionSensor = totalFuelConsumptionSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors =
                new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);


            // With no stored sensor, this picks the empty entry at index 0. A found entry differs
            // from the initially null field, so the setter runs during construction and IsChanged
            // is already true once the constructor returns.
            SelectedSensor = _totalFuelConsumptionSensor.AnalogSensor != null
                                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_totalFuelConsumptionSensor.AnalogSensor))
                                : AvailableSensors.FirstOrDefault();
        }

        // Public methods

        public void UpdateSensors()
        {
            // Raises every property change on each entry so that bound views re-read each entry's
            // current values.
            foreach (var sensor in AvailableSensors)
                sensor.RaiseAllPropertiesChanged();
        }


    }
}

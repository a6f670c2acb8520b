/*
 * Binds a FuelFlowSummarySensor's settings to the editor. The terminal profile's analog sensors,
 * headed by an empty entry, form a pick list. The chosen entry, the fuel density and the density
 * flag are written straight onto the wrapped sensor, and every setter marks the model as changed.
 * The constructor fills the list before selecting from it, and the view calls UpdateSensors after
 * loading.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlowSummary;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelFlowSummary
{
    public class FuelFlowSummarySensorViewModel : LogicalSensorViewModel
    {
        private const byte MinFuelDensity = 0;
        /// <summary>
        /// Stands for "no sensor". It is placed first in AvailableSensors and is compared by
        /// reference to clear the link on the wrapped sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly FuelFlowSummarySensor _fuelFlowSummarySensor;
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
                // A null choice, such as a cleared combo box, falls back to the empty entry, so a
                // set never leaves the field null.
                _selectedSensor = value ?? _emptySensor;
                // If the chosen entry's sensor is not an AnalogSensor, the as cast gives null,
                // which has the same effect as picking the empty entry.
                _fuelFlowSummarySensor.FuelConsumptionSummarySensor = _selectedSensor != _emptySensor
                    ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.AnalogSensor
                    : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public double FuelDensity
        {
            get { return _fuelFlowSummarySensor.FuelDensity; }
            set
            {
                // Negative densities are clamped, so setting -0.5 stores 0.
                if (value < 0) value = 0;
                _fuelFlowSummarySensor.FuelDensity = value;
                RaisePropertyChanged("FuelDensity");
                IsChanged = true;
            }
        }

        public bool UseFuelDensity
        {
            get { return _fuelFlowSummarySensor.UseFuelDensity; }
            set
            {
                _fuelFlowSummarySensor.UseFuelDensity = value;
                RaisePropertyChanged("UseFuelDensity");
                IsChanged = true;
            }
        }

        public FuelFlowSummarySensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile,
            FuelFlowSummarySensor fuelFlowSummarySensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _fuelFlowSummarySensor = fuelFlowSummarySensor;
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings
                .GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);

            // Finds the saved sensor by Equals. If there is no match, FirstOrDefault gives null.
            // That equals the still-null field, so the setter returns early, leaving
            // SelectedSensor null and the saved link untouched. With no saved sensor, the first
            // item, the empty entry, is chosen.
            SelectedSensor = _fuelFlowSummarySensor.FuelConsumptionSummarySensor != null
                ? AvailableSensors.FirstOrDefault(
                    item => item?.Sensor != null && item.Sensor.Equals(_fuelFlowSummarySensor.FuelConsumptionSummarySensor))
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Updates the view-models with sensor instance
        /// </summary>
        public void UpdateSensors()
        {
            // Each entry re-raises every property notification so that bound controls re-read
            // their values.
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

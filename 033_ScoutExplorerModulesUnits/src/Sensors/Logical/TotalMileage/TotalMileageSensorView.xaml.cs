/*
 * Lets the user choose which analog sensor of a terminal profile feeds a total mileage sensor. The
 * view only hosts a TotalMileageSensorViewModel through its DataContext. The view model wraps each
 * analog sensor of the profile in a SensorViewModel and puts one shared empty entry first to mean
 * "no sensor". Each selection is written straight back to the TotalMileageSensor it was given.
 */
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.TotalMileage;
using Scout.Plugins.Core.TerminalProfiles;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TotalMileage
{
    public partial class TotalMileageSensorView : UserControl
    {
        public TotalMileageSensorViewModel Model { get { return DataContext as TotalMileageSensorViewModel; } set { DataContext = value; } }

        public TotalMileageSensorView()
        {
            InitializeComponent();
        }
    }

    public class TotalMileageSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit
        {
            get;
            private set;
        }

        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Placeholder entry with no sensor behind it. Choosing it, or assigning null, clears the
        /// mileage sensor's analog source.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly TotalMileageSensor _totalMileageSensor;

        private System.Collections.ObjectModel.ObservableCollection<SensorViewModel> _availableSensors;
        public System.Collections.ObjectModel.ObservableCollection<SensorViewModel> AvailableSensors
        {
            get { return _availableSensors; }
            private set
            {
                _availableSensors = value;

            }
        }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                if (_selectedSensor == value)
                    return;
                // Null becomes the empty entry, so after a change the list always has a selection.
                // The cast leaves AnalogSensor null if the wrapped sensor is not analog.
                _selectedSensor = value ?? _emptySensor;
                _totalMileageSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public TotalMileageSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, TotalMileageSensor totalMileageSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _totalMileageSensor = totalMileageSensor;
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new System.Collections.ObjectModel.ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // With analog sensors A and B, the list is [empty, A, B]. When no sensor is linked
            // yet, the constructor falls back on index 0.
            AvailableSensors.Insert(0, _emptySensor);

            // This assignment runs through the setter, so it also sets IsChanged and writes the
            // sensor back. If the linked sensor matches no entry, FirstOrDefault yields null. That
            // equals the initial field, so the setter returns early and SelectedSensor stays null.
            SelectedSensor = _totalMileageSensor.AnalogSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_totalMileageSensor.AnalogSensor)) : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Re-raises every property notification on each entry so that bindings reread the sensor
        /// values.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
                sensor.RaiseAllPropertiesChanged();
        }
    }
}

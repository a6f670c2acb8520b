using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.VirtualOdometer;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.VirtualOdometer
{
    /// <summary>
    /// ViewModel Virtual Odometer Logical Sensor
    /// </summary>
    public class VirtualOdometerSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Link to Unit
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// Link to Unit TP
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Empty entry meaning that no sensor is selected
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        /// <summary>
        /// Sensor for monitoring virtual odometer
        /// </summary>
        private readonly VirtualOdometerSensor _virtualOdometerSensor;

        /// <summary>
        /// Collection of available sensors
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// Selected sensor. Binding to Combobox
        /// </summary>
        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // Re-setting the current entry changes nothing and does not mark the sensor as
                // changed.
                if (_selectedSensor == value) return;

                // Null maps to the empty entry, so the selection never stays null.
                _selectedSensor = value ?? _emptySensor;

                // The empty entry clears the odometer's source. A non-analog sensor would also
                // clear it, because the cast yields null.
                _virtualOdometerSensor.AnalogSensor = _selectedSensor != _emptySensor
                    ? _selectedSensor.Sensor as AnalogSensor
                    : null;

                // The constructor's initial selection also passes through here.
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        /// <summary>
        /// The terminal profile must not be null, because its sensor settings are read at once.
        /// </summary>
        public VirtualOdometerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, VirtualOdometerSensor virtualOdometerSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _virtualOdometerSensor = virtualOdometerSensor;

            // The empty entry wraps no sensor and stands for "none" in the list.
            _emptySensor = new SensorViewModel(null, true);

            //build collection of available sensors (i.e.analog)
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // Index 0 makes "none" the default. A stored sensor that is absent from the profile
            // also falls back to it, through the null mapping in the setter.
            AvailableSensors.Insert(0, _emptySensor);

            //finding selected sensor found in collection
            SelectedSensor = virtualOdometerSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(virtualOdometerSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Refreshes the sensors already in the list.
        /// </summary>
        public void UpdateSensors()
        {
            // This only raises notifications. Entries are never added or removed here, so the list
            // keeps the analog sensors it was built with.
            foreach (var item in AvailableSensors)
            {
                item.RaiseAllPropertiesChanged();
            }
        }
    }
}

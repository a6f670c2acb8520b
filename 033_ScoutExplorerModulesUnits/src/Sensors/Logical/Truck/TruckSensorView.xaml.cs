/*
 * Lets the user choose which discrete sensor of a terminal profile drives a truck sensor. The view
 * hosts a TruckSensorViewModel as its DataContext and refreshes its entries on every load. The
 * view model lists the profile's discrete sensors behind a shared empty entry meaning "no sensor".
 * Each selection is written straight back to the given TruckSensor.
 */
using System;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Truck;
using Scout.Plugins.Core.TerminalProfiles;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Truck
{
    public partial class TruckSensorView : UserControl
    {
        public TruckSensorViewModel Model { get { return DataContext as TruckSensorViewModel; } set { DataContext = value; } }

        public TruckSensorView()
        {
            InitializeComponent();
            // Runs on every load, and Model is only a cast of DataContext. A TruckSensorViewModel
            // must therefore be assigned before the control loads.
            Loaded += (sender, args) => Model.UpdateSensors();
        }
    }

    public class TruckSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit
        {
            get; private set;
        }

        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Entry without a sensor. Choosing it, or null, sets the truck sensor's DiscreteSensor to
        /// null.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly TruckSensor _truckSensor;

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
                // A null assignment is stored as the empty entry. A wrapped sensor that is not
                // discrete also ends up as a null DiscreteSensor.
                _selectedSensor = value ?? _emptySensor;
                _truckSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        public TruckSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, TruckSensor truckSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _emptySensor = new SensorViewModel(null, true);
            _truckSensor = truckSensor;

            AvailableSensors = new System.Collections.ObjectModel.ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // Index 0 is the "no sensor" choice used when the truck sensor has no discrete source.
            AvailableSensors.Insert(0, _emptySensor);

            // Matching uses the sensor's Equals. The assignment goes through the setter, so it
            // marks IsChanged and writes back. When nothing matches, the null result equals the
            // untouched field, and the selection stays null.
            SelectedSensor = _truckSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_truckSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Makes each entry re-raise all its property notifications so the bound list shows current
        /// values.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
                sensor.RaiseAllPropertiesChanged();
        }
    }
}

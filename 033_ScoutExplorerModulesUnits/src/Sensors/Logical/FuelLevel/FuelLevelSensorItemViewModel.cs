/*
 * View-model for one fuel-level sensor entry in a list: it wraps a FuelLevelSensorItem settings
 * object, passing its enabled flag and chosen sensor through to the UI, and adds a position number
 * plus visibility flags for add, delete and calibration buttons. User edits to IsEnabled or
 * SelectedSensor are written into Settings and mark the item changed. Settings must be assigned
 * before IsEnabled is used, since that property reads it without a null check.
 */
using System.Collections.ObjectModel;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    public class FuelLevelSensorItemViewModel : ViewModelBase
    {
        int _number;
        /// <summary>
        /// Name is derived from Number, so its change is raised here too, letting bound labels
        /// refresh.
        /// </summary>
        public int Number { get { return _number; } set { _number = value; RaisePropertyChanged("Number"); RaisePropertyChanged("Name"); } }
        /// <summary>
        /// For example, with Number 2 this gives the resource text followed by " 2".
        /// </summary>
        public string Name { get { return string.Format("{0} {1}", Resources.SensorFuelLevel_ItemName, Number); } }

        public bool IsEnabled
        {
            get { return Settings.IsEnabled; }
            set
            {
                // Returning early keeps a re-assignment of the same value from setting IsChanged.
                if (Settings.IsEnabled == value) return;
                Settings.IsEnabled = value;
                RaisePropertyChanged("IsEnabled");
                IsChanged = true;
            }
        }

        FuelLevelSensorItem Item;
        /// <summary>
        /// No change notification is raised here, so bindings to IsEnabled keep the old value when
        /// the item is swapped.
        /// </summary>
        public FuelLevelSensorItem Settings { get { return this.Item; } set { this.Item = value; } }

        ObservableCollection<SensorViewModel> _availableSensors;
        public ObservableCollection<SensorViewModel> AvailableSensors { get { return _availableSensors; } set { _availableSensors = value; RaisePropertyChanged("AvailableSensors"); } }

        SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                _selectedSensor = value;
                // The selection is kept even when Settings is null; only the write-through is
                // skipped, and a null selection stores a null sensor.
                if (Settings != null) Settings.Sensor = value != null ? value.Sensor : null;
                RaisePropertyChanged("SelectedSensor");
                IsChanged = true;
            }
        }

        bool _addButtonVisible;
        public bool AddButtonVisible { get { return _addButtonVisible; } set { _addButtonVisible = value; RaisePropertyChanged("AddButtonVisible"); } }

        bool _deleteButtonVisible;
        public bool DeleteButtonVisible { get { return _deleteButtonVisible; } set { _deleteButtonVisible = value; RaisePropertyChanged("DeleteButtonVisible"); } }

        bool _calibrationButtonVisible;
        public bool CalibrationButtonVisible { get { return _calibrationButtonVisible; } set { _calibrationButtonVisible = value; RaisePropertyChanged("CalibrationButtonVisible"); } }
    }
}

/*
 * Presents the settings of a cleaning-equipment logical sensor for editing by wrapping a
 * CleaningEquipmentSensor and writing each edit straight into it. The constructor builds a
 * selectable list from the terminal profile's discrete sensors, with a sentinel no-sensor entry at
 * index 0, then picks the entry matching the sensor already assigned. The work type, description
 * and selected sensor setters update the wrapped sensor and set IsChanged. UpdateSensors re-raises
 * change notifications on every list entry and is called when the view loads.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.CleaningEquipment;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.CleaningEquipment
{
    /// <summary>
    /// Описывает ViewModel для отображения настроек датчика состояния спецоборудования
    /// </summary>
    public class CleaningEquipmentSensorViewModel : LogicalSensorViewModel
    {
        #region Fields
        private SensorViewModel _selectedSensor;
        /// <summary>
        /// Sentinel entry meaning no sensor; selecting it stores null in the wrapped sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        /// <summary>
        /// The wrapped sensor object that every setter writes into directly.
        /// </summary>
        private readonly CleaningEquipmentSensor _cleaningEquipmentSensor;
        #endregion
        #region Properties
        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }
        
        /// <summary>
        /// Тип проводимых работ
        /// </summary>
        public int CleaningWorkType
        {
            get
            {
                // The enum is exposed as an int for binding; the setter casts any int back to the
                // enum as it stands.
                return (int)_cleaningEquipmentSensor.WorkType;
            }

            set
            {
                _cleaningEquipmentSensor.WorkType = (CleaningEquipmentWorkType)value;
                RaisePropertyChanged("CleaningWorkType");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description
        {
            get { return _cleaningEquipmentSensor.TextDescription; }
            set
            {
                _cleaningEquipmentSensor.TextDescription = value;
                IsChanged = true;
            }
        }
        /// <summary>
        /// Выбранный датчик состояния спецоборудования.
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // A null value is replaced by the sentinel, so after a real assignment
                // SelectedSensor is not null.
                _selectedSensor = value ?? _emptySensor;
                // The sentinel clears the discrete sensor; for any other entry the as cast gives
                // null if its sensor is not a DiscreteSensor.
                _cleaningEquipmentSensor.DiscreteSensor = _selectedSensor != _emptySensor
                                                              ? _selectedSensor.Sensor as DiscreteSensor
                                                              : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }
        #endregion
        #region ctor
        public CleaningEquipmentSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, CleaningEquipmentSensor cleaningEquipmentSensor)
        {
            // инициализация свойств 
            Unit = unit;
            _emptySensor = new SensorViewModel(null, true);
            TerminalProfile = terminalProfile;
            _cleaningEquipmentSensor = cleaningEquipmentSensor;
            // определение списка доступных датчиков и инициализация выбранного датчика
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // Index 0 makes the sentinel the first option and the default when nothing is
            // assigned.
            AvailableSensors.Insert(0, _emptySensor);
            // This goes through the setter. With nothing assigned, FirstOrDefault yields the
            // sentinel. If the assigned sensor matches no entry, it yields null, which equals the
            // still-null field, so the setter returns early: SelectedSensor stays null and the
            // discrete sensor is kept.
            SelectedSensor = _cleaningEquipmentSensor.DiscreteSensor != null
                                 ? AvailableSensors.FirstOrDefault(
                                     item =>
                                     item != null && item.Sensor != null &&
                                     item.Sensor.Equals(_cleaningEquipmentSensor.DiscreteSensor))
                                 : AvailableSensors.FirstOrDefault();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Raises all property notifications on each entry so bindings re-read them; the view calls
        /// this on Loaded.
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

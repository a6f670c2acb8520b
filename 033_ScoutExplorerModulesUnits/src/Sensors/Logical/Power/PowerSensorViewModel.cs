/*
 * Edits a power logical sensor by binding one analog input from the terminal profile to the
 * PowerLogicSensor it wraps. The constructor lists only the profile's analog sensors behind an
 * empty placeholder and preselects the one already assigned. SelectedSensor writes each choice
 * back and marks the model changed, and UpdateSensors refreshes every entry when the view loads.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Power
{
    public class PowerSensorViewModel : LogicalSensorViewModel
    {
        #region Puroperties

        /// <summary>
        /// Юнит.
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// Тип терминала.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Сенсор питания.
        /// </summary>
        private readonly PowerLogicSensor _powerSensor;


        /// <summary>
        /// Доступные сенсоры.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// Пустой сенсор.
        /// </summary>
        private readonly SensorViewModel _emptySensor;


        /// <summary>
        /// Выбранный сенсор.
        /// </summary>
        private SensorViewModel _selectedSensor;

        /// <summary>
        /// Выбранный сенсор.
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value) return;
                // Null becomes the placeholder, and the placeholder stores null in AnalogSensor;
                // the as cast also yields null for any entry whose Sensor is not an AnalogSensor.
                _selectedSensor = value ?? _emptySensor;
                _powerSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Plugins.Core.Sensors.Base.AnalogSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        #endregion

        #region .ctor

        public PowerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, PowerLogicSensor powerSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _powerSensor = powerSensor;

            // Сенсоры
            _emptySensor = new SensorViewModel(null, true);
            // With three analog sensors, the list ends up as the placeholder at index 0 followed
            // by those three in profile order.
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);

            // An assigned sensor not found in the list, or a profile with no analog sensors,
            // leaves FirstOrDefault returning null or the placeholder, and either way AnalogSensor
            // ends up null.
            SelectedSensor = _powerSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_powerSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Метод, обновляющий информацию по сенсорам.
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

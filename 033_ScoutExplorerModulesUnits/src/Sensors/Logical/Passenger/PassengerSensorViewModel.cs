/*
 * Edits a passenger logical sensor for one unit by wrapping the PassengerSensor it is given and
 * writing each setting straight back into that object. The constructor builds the pick list from
 * the terminal profile's discrete and then analog sensors, with an empty placeholder first, and
 * preselects the entry matching the sensor's current main sensor. Each setter marks the model
 * changed, and the view calls UpdateSensors when it loads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Passenger;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Passenger
{
    public class PassengerSensorViewModel : LogicalSensorViewModel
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
        /// Сенсор пассажиров.
        /// </summary>
        private readonly PassengerSensor _passengerSensor;

        /// <summary>
        /// Доступные сенсоры.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// Тип подсчета пассажиров.
        /// </summary>
        public int PassengerCountingType
        {
            // The setter casts any int straight to PassengerCountingTypes and sets IsChanged even
            // when the value is the same as before.
            get { return (int)_passengerSensor.CountType; }
            set
            {
                _passengerSensor.CountType = (PassengerCountingTypes)value;
                RaisePropertyChanged("PassengerCountingType");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description
        {
            get { return _passengerSensor.TextDescription; }
            set
            {
                // Unlike the counting type, this setter raises no property-change notification; it
                // only sets IsChanged.
                _passengerSensor.TextDescription = value;
                IsChanged = true;
            }
        }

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
                // A null value is replaced by the placeholder, so SelectedSensor is never null
                // after an assignment, and choosing the placeholder clears PassengerMainSensor.
                _selectedSensor = value ?? _emptySensor;
                _passengerSensor.PassengerMainSensor = (_selectedSensor != _emptySensor ? _selectedSensor.Sensor : null);
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        #endregion

        #region .ctor

        public PassengerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, PassengerSensor passengerSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _passengerSensor = passengerSensor;

            // Сенсоры
            _emptySensor = new SensorViewModel(null, true);
            // Discrete sensors come first, then analog, and the placeholder goes to index 0: with
            // 2 discrete and 3 analog sensors the list is placeholder, D1, D2, A1, A2, A3.
            var sensors = terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)).ToList();
            sensors.AddRange(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors = new ObservableCollection<SensorViewModel>(sensors);
            AvailableSensors.Insert(0, _emptySensor);

            // If the stored main sensor matches no entry by Equals, FirstOrDefault yields null,
            // the setter swaps in the placeholder and PassengerMainSensor is cleared to null.
            // Because this goes through the setter, IsChanged is also set during construction.
            SelectedSensor = _passengerSensor.PassengerMainSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_passengerSensor.PassengerMainSensor)) : AvailableSensors.FirstOrDefault();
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
                // Every entry, the placeholder included, gets RaiseAllPropertiesChanged.
                sensor.RaiseAllPropertiesChanged();
            }
        }

        #endregion
    }
}

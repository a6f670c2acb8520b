/*
 * Edits an active-work logical sensor inside a terminal profile. It wraps the sensor's view model
 * and its ActiveWorkSensor, exposing a display name, a minimum value and a choice of defining
 * sensor. Each setter writes straight into the ActiveWorkSensor, sets IsChanged and raises change
 * notifications. The constructor fills DefiningAvailableSensors before it assigns SelectedSensor,
 * because that assignment looks up the stored defining sensor in the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.ActiveWork;
using Scout.Plugins.Core.Sensors.SensorEvents;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.ActiveWork
{
    public class ActiveWorkSensorViewModel : LogicalSensorViewModel
    {
        public SensorViewModel Sensor { get; private set; }
        public ActiveWorkSensor ActiveWorkSensor { get; private set; }
        public ObservableCollection<SensorViewModel> DefiningAvailableSensors { get; private set; }

        /// <summary>
        /// Shows SpecificName when set, otherwise the wrapped sensor's name. Typing a value equal
        /// to Sensor.Name stores null, so the default name is never saved as an override.
        /// </summary>
        public string SensorName
        {
            get
            {
                return !string.IsNullOrEmpty(ActiveWorkSensor.SpecificName)
                    ? ActiveWorkSensor.SpecificName
                    : Sensor.Name;
            }
            set
            {
                ActiveWorkSensor.SpecificName = string.Equals(value, Sensor.Name)
                    ? null
                    : value;

                IsChanged = true;
                RaisePropertyChanged("SensorName");
            }
        }

        public double MinDefiningSensorValue
        {
            get { return ActiveWorkSensor.MinDefiningSensorValue; }
            set
            {
                ActiveWorkSensor.MinDefiningSensorValue = value;
                IsChanged = true;
                RaisePropertyChanged("MinDefiningSensorValue");
            }
        }

        /// <summary>
        /// True only for double-valued sensors. The SelectedSensor setter raises this property, so
        /// the threshold field updates when the choice changes.
        /// </summary>
        public bool IsMinDefiningSensorValueEnabled
        {
            get
            {
                return SelectedSensor != null && SelectedSensor.Sensor is Sensor<double>;
            }
        }

        #region SelectedSensor

        private SensorViewModel _selectedSensor;
        /// <summary>
        /// Placeholder with no sensor that stands for "no defining sensor"; it is always the first
        /// entry in DefiningAvailableSensors.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly SensorViewModel _speedSensor;

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // Re-selecting the same sensor returns early and leaves IsChanged untouched. The
                // first assignment always runs in full, because _selectedSensor starts null.
                if (_selectedSensor != null && _selectedSensor.HasSameSensor(value))
                    return;

                // A null value selects the empty placeholder, so the getter never returns null
                // after the first assignment.
                _selectedSensor = value ?? _emptySensor;
                // The placeholder maps to a null DefiningSensor; any other choice stores its
                // underlying sensor.
                ActiveWorkSensor.DefiningSensor = !_selectedSensor.HasSameSensor(_emptySensor)
                    ? _selectedSensor.Sensor
                    : null;

                RaisePropertyChanged("DefiningSensor");
                RaisePropertyChanged("IsMinDefiningSensorValueEnabled");
                RaisePropertyChanged("MeasureUnit");
                IsChanged = true;
            }
        }

        #endregion

        /// <summary>
        /// Resolves the unit in order: an analog sensor's own unit, then SensorManager info for the
        /// sensor type, otherwise an empty string.
        /// </summary>
        public string MeasureUnit
        {
            get
            {
                if (SelectedSensor == null || SelectedSensor.Sensor == null)
                    return string.Empty;

                if (SelectedSensor.Sensor is AnalogSensor)
                    return (SelectedSensor.Sensor as AnalogSensor).MeasureUnit;

                var sensorInfo = SensorManager.Instance.GetSensorInfo(SelectedSensor.Sensor.SensorType);
                if (sensorInfo != null)
                    return sensorInfo.MeasureUnit;

                return string.Empty;
            }
        }

        public ActiveWorkSensorViewModel(TerminalProfileDto terminalProfile, SensorViewModel activeWorkSensor)
        {
            Sensor = activeWorkSensor;
            ActiveWorkSensor = (ActiveWorkSensor) activeWorkSensor.Sensor;

            _emptySensor = new SensorViewModel(null, true);
            _speedSensor = new SensorViewModel(terminalProfile.SensorsSettings.SpeedSensor, true);

            // Candidate order is placeholder, speed sensor, driver-behaviour event sensors,
            // prenotation events, discrete sensors, then analog sensors.
            var sensorsValue = terminalProfile.SensorsSettings.Sensors.Where(s => s.SensorType == SensorTypeDto.SpecificDriversBehaviorEventSensor).ToList();
            var prenotationsValue = terminalProfile.SensorsSettings.Sensors.Where(s => s.SensorType == SensorTypeDto.PrenotationEvent).ToList();

            DefiningAvailableSensors = new ObservableCollection<SensorViewModel> { _emptySensor, _speedSensor };

            sensorsValue.ForEach(item => DefiningAvailableSensors.Add(new SensorViewModel(item, true)));
            prenotationsValue.ForEach(item => DefiningAvailableSensors.Add(new SensorViewModel(item, true)));

            foreach (var sensor in terminalProfile.SensorsSettings.GetDiscreteSensors())
            {
                DefiningAvailableSensors.Add(new SensorViewModel(sensor, true)); 
            }
            foreach (var sensor in terminalProfile.SensorsSettings.GetAnalogSensors())
            {
                DefiningAvailableSensors.Add(new SensorViewModel(sensor, true)); 
            }
            
            // A stored defining sensor is matched with Equals. If nothing matches, FirstOrDefault
            // gives null, which the setter turns into the placeholder. With no stored sensor, the
            // first item (the placeholder) is selected.
            SelectedSensor = ActiveWorkSensor.DefiningSensor != null
                        ? DefiningAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(ActiveWorkSensor.DefiningSensor))
                        : DefiningAvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Re-raises change notifications on every candidate so that bound views refresh their
        /// sensor details.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var sensorVm in DefiningAvailableSensors)
            {
                sensorVm.RaiseAllPropertiesChanged();
            }
        }
    }
}

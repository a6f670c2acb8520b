/*
 * Edits an ignition sensor's settings: the defining sensor, its minimum value, an optional minimum
 * change-apply period and idle-work filtering. Each setter writes straight into the IgnitionSensor
 * instance, sets IsChanged and raises change notifications. The constructor builds the candidate
 * list in a fixed order: the empty entry, the speed sensor, ignition sensors, bank sensors,
 * discrete sensors and then analog sensors. It then selects the entry that matches the stored
 * defining sensor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Ignition;
using Scout.Plugins.Core.Sensors.SensorHelpers;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Ignition
{
    public class IgnitionSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Holds the last chosen period even while the option is off, so that turning it back on
        /// restores that period. It starts at the stored period, or at 10 seconds if none is
        /// stored.
        /// </summary>
        TimeSpan _minimumChangeApplyPeriod;
        readonly SensorViewModel _emptySensor;
        readonly SensorViewModel _speedSensor;
        SensorViewModel _selectedSensor;
        public IgnitionSensor IgnitionSensor { get; private set; }
        public ObservableCollection<SensorViewModel> DefiningAvailableSensors { get; private set; }

        public double MinDefiningSensorValue
        {
            get { return IgnitionSensor.MinDefiningSensorValue; }
            set
            {
                IgnitionSensor.MinDefiningSensorValue = value;
                IsChanged = true;
                RaisePropertyChanged("MinDefiningSensorValue");
            }
        }

        public bool IsMinDefiningSensorValueEnabled
        {
            // Only sensors holding double values enable the threshold field. The empty entry has a
            // null Sensor, so selecting it disables the field.
            get { return SelectedSensor != null && SelectedSensor.Sensor is Sensor<double>; }
        }

        public bool UseMinChangeApplyTime
        {
            get { return IgnitionSensor.MinimumChangeApplyPeriod != null; }
            set
            {
                // Turning the option off stores null, which the getter reads as disabled. Turning
                // it on restores the remembered period.
                IgnitionSensor.MinimumChangeApplyPeriod = value ? (TimeSpan?) _minimumChangeApplyPeriod : null;
                IsChanged = true;
                RaisePropertyChanged("UseMinChangeApplyTime");
            }
        }

        public TimeSpan MinChangeApplyTime
        {
            get { return _minimumChangeApplyPeriod; }
            set
            {
                _minimumChangeApplyPeriod = value;
                // Because this stores a non-null value, setting a period also switches the option
                // on.
                IgnitionSensor.MinimumChangeApplyPeriod = value;
                IsChanged = true;
                RaisePropertyChanged("MinChangeApplyTime");
            }
        }

        /// <summary>
        /// The bounds offered for the period run from zero to 10 minutes.
        /// </summary>
        public TimeSpan MaxMinChangeApplyTime
        {
            get { return TimeSpan.FromMinutes(10); }
        }

        public TimeSpan MinMinChangeApplyTime
        {
            get { return TimeSpan.Zero; }
        }

        public bool FilterIdleWork
        {
            get
            {
                // An unset nullable flag reads as false.
                return IgnitionSensor.FilterIdleWork != null && IgnitionSensor.FilterIdleWork.Value;
            }
            set
            {
                IgnitionSensor.FilterIdleWork = value;
                IsChanged = true;
                RaisePropertyChanged("FilterIdleWork");
            }
        }

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // The check compares sensors with HasSameSensor rather than comparing entries, so
                // picking another entry for the same sensor does nothing. The first assignment
                // always passes, because the field starts out null.
                if (_selectedSensor != null && _selectedSensor.HasSameSensor(value)) return;
                _selectedSensor = value ?? _emptySensor;
                // Choosing the empty entry clears the defining sensor, and any other entry stores
                // its Sensor.
                IgnitionSensor.DefiningSensor = !_selectedSensor.HasSameSensor(_emptySensor) ? _selectedSensor.Sensor : null;
                RaisePropertyChanged("SelectedSensor");
                // IsMinDefiningSensorValueEnabled and MeasureUnit are derived from the selection,
                // so they are re-notified here.
                RaisePropertyChanged("IsMinDefiningSensorValueEnabled");
                RaisePropertyChanged("MeasureUnit");
                IsChanged = true;
            }
        }

        public string MeasureUnit
        {
            get
            {
                if (SelectedSensor == null || SelectedSensor.Sensor == null) return string.Empty;
                // Analog sensors carry their own unit. For any other sensor, the unit comes from
                // the first SensorManager entry of the same sensor type, or is empty if no entry
                // matches.
                if (SelectedSensor.Sensor as AnalogSensor != null) return (SelectedSensor.Sensor as AnalogSensor).MeasureUnit;
                SensorInfo sensorInfo = SensorManager.Instance.GetSensors().FirstOrDefault(s => s.SensorType == SelectedSensor.Sensor.SensorType);
                return sensorInfo != null ? sensorInfo.MeasureUnit : string.Empty;
            }
        }

        public IgnitionSensorViewModel(TerminalProfileDto terminalProfile, IgnitionSensor ignitionSensor)
        {
            IgnitionSensor = ignitionSensor;
            _minimumChangeApplyPeriod = IgnitionSensor.MinimumChangeApplyPeriod ?? TimeSpan.FromSeconds(10);

            _emptySensor = new SensorViewModel(null, true);
            _speedSensor = new SensorViewModel(terminalProfile.SensorsSettings.SpeedSensor, true);

            List<Sensor> ignitionSensors = terminalProfile.SensorsSettings.Sensors.Where(s => s.SensorType == SensorTypes.IgnitionSensor).ToList();
            List<Sensor> banksSensors = terminalProfile.SensorsSettings.Sensors.Where(s => s.SensorType == SensorTypes.BankSensor).ToList();

            // The empty entry comes first, so FirstOrDefault picks it when no defining sensor is
            // stored.
            DefiningAvailableSensors = new ObservableCollection<SensorViewModel>()
            {
                _emptySensor,
                _speedSensor
            };

            ignitionSensors.ForEach(item => { DefiningAvailableSensors.Add(new SensorViewModel(item, true)); });

            banksSensors.ForEach(item => { DefiningAvailableSensors.Add(new SensorViewModel(item, true)); });

            var discreteSensors = terminalProfile.SensorsSettings.GetDiscreteSensors();
            foreach (DiscreteSensor sensor in discreteSensors)
            {
                DefiningAvailableSensors.Add(new SensorViewModel(sensor, true));
            }

            var analogSensors = terminalProfile.SensorsSettings.GetAnalogSensors();
            foreach (AnalogSensor sensor in analogSensors)
            {
                DefiningAvailableSensors.Add(new SensorViewModel(sensor, true));
            }

            // A stored defining sensor that is missing from the list yields null, which the setter
            // turns into the empty entry.
            SelectedSensor = ignitionSensor.DefiningSensor != null
                ? DefiningAvailableSensors.FirstOrDefault(
                    item => item != null && item.Sensor != null && item.Sensor.Equals(ignitionSensor.DefiningSensor))
                : DefiningAvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (SensorViewModel sensor in DefiningAvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

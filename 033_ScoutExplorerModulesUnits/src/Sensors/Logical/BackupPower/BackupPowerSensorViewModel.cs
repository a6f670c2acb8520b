/*
 * Lets a user choose which analog sensor from the terminal profile backs a backup-power logical
 * sensor. The constructor lists the profile's analog sensors behind a leading empty entry and
 * preselects the one already linked. Every selection change writes the chosen analog sensor, or
 * null for the empty entry, directly onto the wrapped sensor and sets IsChanged. UpdateSensors
 * re-raises property notifications on every listed entry.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.BackupPower;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BackupPower
{
    public class BackupPowerSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Sentinel standing for "no sensor", matched by reference in the setter.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly BackupPowerSensor _backupPowerSensor;

        public UnitViewModel Unit { get; private set; }
        public TerminalProfileDto TerminalProfile { get; private set; }
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // Setting the same entry again is a no-op, so nothing is flagged as changed.
                if (_selectedSensor == value)
                    return;

                // Null from the view is replaced by the empty entry.
                _selectedSensor = value ?? _emptySensor;

                // Picking the empty entry clears the link with null; otherwise the entry's sensor
                // is cast to AnalogSensor.
                _backupPowerSensor.AnalogSensor = (_selectedSensor != _emptySensor)
                                                                   ? _selectedSensor.Sensor as AnalogSensor
                                                                   : null;
                IsChanged = true;
                RaisePropertyChanged(() => SelectedSensor);
            }
        }

        public BackupPowerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, BackupPowerSensor backupPowerSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _backupPowerSensor = backupPowerSensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(
                                            terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // Kept first so it is the fallback choice when nothing is linked.
            AvailableSensors.Insert(0, _emptySensor);

            SelectedSensor = (_backupPowerSensor.AnalogSensor != null)
                             ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_backupPowerSensor.AnalogSensor))
                             : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

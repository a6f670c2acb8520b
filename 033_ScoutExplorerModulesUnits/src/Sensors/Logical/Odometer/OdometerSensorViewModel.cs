/*
 * Lets an odometer sensor be bound to one of the terminal profile's analog sensors, or to none.
 * The constructor wraps each analog sensor from the profile's sensor settings in an entry, puts a
 * placeholder meaning none first, and preselects the entry equal to the current binding. Selecting
 * an entry writes it onto the odometer sensor and sets IsChanged.
 */
using System;
using System.Linq;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Client.Sensors;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.Client.Units;
using Telerik.Windows.Controls;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Odometer;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Odometer
{
    public class OdometerSensorViewModel : LogicalSensorViewModel
    {
        #region Properties

        #region Unit

        private UnitViewModel _unit;

        public UnitViewModel Unit
        {
            get { return _unit; }
            private set { _unit = value; }
        }

        #endregion

        #region TerminalProfile

        private TerminalProfileDto _terminalProfile;

        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfile; }
            private set { _terminalProfile = value; }
        }

        #endregion

        #region AvailableSensors

        private ObservableCollection<SensorViewModel> _availableSensors;

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get { return _availableSensors; }
            private set { _availableSensors = value; }
        }

        #endregion

        #region SelectedSensor

        private SensorViewModel _selectedSensor;

        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                // Choosing the current entry again returns early without touching the odometer
                // sensor or IsChanged.
                if (_selectedSensor == value)
                    return;

                // Null from the view maps to the placeholder.
                _selectedSensor = value ?? _emptySensor;

                // The placeholder unbinds the analog sensor; any other entry binds its Sensor cast
                // to AnalogSensor.
                _odometerSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        #endregion

        #endregion

        private readonly SensorViewModel _emptySensor;
        private readonly OdometerSensor _odometerSensor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OdometerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, OdometerSensor odometerSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _odometerSensor = odometerSensor;
            // Carries a null sensor; the setter recognises it by reference, not by content.
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);

            // An unbound odometer sensor selects the placeholder at index 0. A bound sensor equal
            // to no entry makes FirstOrDefault return null, which equals the unset backing field,
            // so the setter exits early and SelectedSensor stays null. Any successful match runs
            // the setter, so IsChanged is already true after construction.
            SelectedSensor = odometerSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(odometerSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            // Re-raises change notifications on every entry, placeholder included, so bindings
            // read each entry's current values again.
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

/*
 * Lets a movement sensor be bound to one of the terminal profile's discrete sensors, or to none.
 * The constructor lists each discrete sensor from the profile's sensor settings behind a
 * placeholder entry that means none, then preselects the entry equal to the current binding.
 * Selecting an entry writes it straight onto the movement sensor and sets IsChanged.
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
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.LogicalSensors.Odometer;
using Scout.Plugins.Core.Sensors.LogicalSensors.Movement;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Movement
{
    public class MovementSensorViewModel : LogicalSensorViewModel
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
                // Choosing the entry that is already selected does nothing, so the movement sensor
                // is untouched and IsChanged stays as it was.
                if (_selectedSensor == value)
                    return;

                // A null selection falls back to the placeholder, so after any real assignment
                // SelectedSensor is never null.
                _selectedSensor = value ?? _emptySensor;

                // The placeholder clears the discrete sensor; any other entry supplies its Sensor
                // cast to DiscreteSensor.
                _movementSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;

                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        #endregion

        #endregion

        private readonly SensorViewModel _emptySensor;
        private readonly MovementSensor _movementSensor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MovementSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, MovementSensor movementSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _movementSensor = movementSensor;
            // Built with a null sensor and told apart from real entries by reference in the
            // setter.
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            AvailableSensors.Insert(0, _emptySensor);

            // With no discrete sensor bound, this picks the placeholder at index 0. If the bound
            // sensor equals no entry, FirstOrDefault gives null, which matches the still-null
            // backing field, so the setter returns early and SelectedSensor stays null. Either
            // successful path runs the setter, so IsChanged is already true after construction.
            SelectedSensor = movementSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(movementSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            foreach (var sensor in AvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

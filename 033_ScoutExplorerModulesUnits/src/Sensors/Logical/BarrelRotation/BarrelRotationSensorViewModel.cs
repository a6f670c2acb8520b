/*
 * Edits a BarrelRotationSensor by choosing its forward and backward discrete sensors from a
 * terminal profile and toggling its inversion flag. Each change is written straight back to the
 * sensor and marks the view model as changed. The two pick lists are built separately from the
 * profile's discrete sensors, and each is headed by the same shared placeholder that stands for no
 * sensor.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.BarrelRotation;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.BarrelRotation
{
    public class BarrelRotationSensorViewModel : LogicalSensorViewModel
    {
        public UnitViewModel Unit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public TerminalProfileDto TerminalProfile { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public ObservableCollection<SensorViewModel> ForwardAvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// One placeholder instance sits at index 0 of both lists; selecting it in either list
        /// clears that direction's sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private SensorViewModel _selectedForwardSensor;

        public SensorViewModel SelectedForwardSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedForwardSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_selectedForwardSensor == value)
                {
                    return;
                }
                // Null falls back to the placeholder, so a null binding value also clears the
                // forward sensor.
                _selectedForwardSensor = value ?? _emptySensor;
                // The placeholder maps to null; any other entry's sensor is cast to DiscreteSensor
                // and stored as the forward sensor.
                _barrelRotationSensor.ForwardSensor = _selectedForwardSensor != _emptySensor
                    ? _selectedForwardSensor.Sensor as DiscreteSensor
                    : null;
                IsChanged = true;
                RaisePropertyChanged(nameof(SelectedForwardSensor));
            }
        }

        public ObservableCollection<SensorViewModel> BackwardAvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        private readonly BarrelRotationSensor _barrelRotationSensor;

        private SensorViewModel _selectedBackwardSensor;

        public SensorViewModel SelectedBackwardSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedBackwardSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_selectedBackwardSensor == value)
                {
                    return;
                }
                // Same rules as the forward setter, applied to the backward sensor.
                _selectedBackwardSensor = value ?? _emptySensor;
                _barrelRotationSensor.BackwardSensor = _selectedBackwardSensor != _emptySensor
                    ? _selectedBackwardSensor.Sensor as DiscreteSensor
                    : null;
                IsChanged = true;
                RaisePropertyChanged(nameof(SelectedBackwardSensor));
            }
        }

        /// <summary>
        /// Has no backing field and reads and writes the flag on the sensor itself; the equality
        /// check keeps a repeated value from setting IsChanged or raising a notification.
        /// </summary>
        public bool IsInverted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _barrelRotationSensor.IsInverted; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_barrelRotationSensor.IsInverted == value)
                {
                    return;
                }
                _barrelRotationSensor.IsInverted = value;
                IsChanged = true;
                RaisePropertyChanged(nameof(IsInverted));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BarrelRotationSensorViewModel(UnitViewModel unit,
            TerminalProfileDto terminalProfile,
            BarrelRotationSensor barrelRotationSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            // Assigned before the selections below, because both setters write to this sensor;
            // _emptySensor must likewise exist before them.
            _barrelRotationSensor = barrelRotationSensor;

            _emptySensor = new SensorViewModel(null, true);

            // The forward and backward lists come from separate GetDiscreteSensors calls, so apart
            // from the placeholder their entries are distinct wrapper objects, and a selection in
            // one list is not a selection in the other.
            ForwardAvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            ForwardAvailableSensors.Insert(0, _emptySensor);
            // Picks the entry whose sensor Equals the stored forward sensor, or the placeholder
            // when none is stored, which sets IsChanged. A stored sensor missing from the list
            // gives null and the setter returns early, so SelectedForwardSensor stays null.
            SelectedForwardSensor = _barrelRotationSensor.ForwardSensor != null ? ForwardAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_barrelRotationSensor.ForwardSensor)) : ForwardAvailableSensors.FirstOrDefault();
            BackwardAvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            BackwardAvailableSensors.Insert(0, _emptySensor);
            // Same preselection for the backward direction, matched against the backward list's
            // own wrappers.
            SelectedBackwardSensor = _barrelRotationSensor.BackwardSensor != null ? BackwardAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_barrelRotationSensor.BackwardSensor)) : BackwardAvailableSensors.FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            // Refreshes every entry of both lists, so the shared placeholder is notified twice.
            foreach (var sensorViewModel in ForwardAvailableSensors) {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
            foreach (var sensorViewModel in BackwardAvailableSensors) {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
    }
}

/*
 * Lets the user link an acceleration-to-side logical sensor to one of the terminal profile's
 * analog sensors, or to none. The constructor wraps every analog sensor and puts a shared
 * placeholder entry at the top to mean "no sensor". It then preselects the entry that matches the
 * sensor's current input. Each later selection is written straight through to the wrapped
 * AccelToSideSensor and marks the model as changed.
 */
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.AccelToSide;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.Client.Units;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.AccelToSide
{
    public class AccelToSideSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Placeholder meaning "no sensor". The setter compares against its identity, not its
        /// contents, when deciding to clear AnalogSensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly AccelToSideSensor _accelToSideSensor;
        private SensorViewModel _selectedSensor;
 
        [MethodImpl(MethodImplOptions.NoInlining)]public AccelToSideSensorViewModel(UnitViewModel unit,
                                                    TerminalProfileDto terminalProfile,
                                                    AccelToSideSensor accelToSideSensor)
        {
            Unit = unit;   
            TerminalProfile = terminalProfile;
            _accelToSideSensor = accelToSideSensor;
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(
                terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // At index 0, the placeholder is what FirstOrDefault returns when the sensor has no
            // input yet.
            AvailableSensors.Insert(0, _emptySensor);

            // If the stored sensor matches no entry, null is passed in. Because the field is still
            // null, the setter's reference check returns early and leaves the selection null.
            SelectedSensor = accelToSideSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(accelToSideSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

         public UnitViewModel Unit
        { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public TerminalProfileDto TerminalProfile
        { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public ObservableCollection<SensorViewModel> AvailableSensors { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

        public SensorViewModel SelectedSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (ReferenceEquals(_selectedSensor, value))
                {
                    return;
                }

                // A null from the view falls back to the placeholder, so the field is never null
                // after an accepted set.
                _selectedSensor = value ?? _emptySensor;
                _accelToSideSensor.AnalogSensor = !ReferenceEquals(_selectedSensor, _emptySensor)
                    ? _selectedSensor.Sensor as AnalogSensor
                    : null;
                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        /// <summary>
        /// Makes each listed wrapper re-raise its change notifications so that bound items refresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]public void UpdateSensors()
        {
            foreach (var sensorViewModel in AvailableSensors)
            {
                sensorViewModel.RaiseAllPropertiesChanged();
            }
        }
    }
}

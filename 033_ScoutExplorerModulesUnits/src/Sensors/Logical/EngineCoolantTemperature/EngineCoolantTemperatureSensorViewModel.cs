/*
 * Lets the user link an engine coolant temperature logical sensor to one analog sensor from a
 * terminal profile. The constructor builds the choices from the profile's analog sensors and puts
 * an empty entry first. It then selects the entry that matches the sensor's current link. Each
 * later selection writes the chosen analog sensor back into the logical sensor object, sets
 * IsChanged and notifies bindings. UpdateSensors only refreshes the entries' bindings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineCoolantTemperature;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineCoolantTemperature
{
    public class EngineCoolantTemperatureSensorViewModel : LogicalSensorViewModel
    {
        #region Fields

        private UnitViewModel _unit;
        private TerminalProfileDto _terminalProfile;
        /// <summary>
        /// Placeholder entry meaning no analog sensor; the setter compares against this instance,
        /// so it must remain the one inserted into AvailableSensors.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly EngineCoolantTemperatureSensor _engineCoolantTemperatureSensor;
        private ObservableCollection<SensorViewModel> _availableSensors;
        private SensorViewModel _selectedSensor;

        #endregion Fields

        #region Properties

        public UnitViewModel Unit
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get  { return _unit; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set  { _unit = value; }
        }

        public TerminalProfileDto TerminalProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get  { return _terminalProfile; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set  { _terminalProfile = value; }
        }

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get  { return _availableSensors; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set  { _availableSensors = value; }
        }

        public SensorViewModel SelectedSensor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning the current entry again returns here, so IsChanged stays untouched and
                // no notification is raised.
                if (_selectedSensor == value) return;

                // A null value becomes the empty entry, except when the selection is already null,
                // because the check above returns first.
                _selectedSensor = value ?? _emptySensor;

                // The empty entry clears the link; any other entry passes its Sensor, and the as
                // cast gives null if that is not an AnalogSensor.
                _engineCoolantTemperatureSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        #endregion Properties

        #region .ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EngineCoolantTemperatureSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, EngineCoolantTemperatureSensor engineCoolantTemperatureSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _engineCoolantTemperatureSensor = engineCoolantTemperatureSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // The empty entry sits at index 0, so the FirstOrDefault in the else branch below
            // picks it when no analog sensor is linked.
            AvailableSensors.Insert(0, _emptySensor);

            // Looks for the entry whose sensor Equals the linked analog sensor; the null checks
            // skip entries without a sensor, and no match yields null.
            SelectedSensor = _engineCoolantTemperatureSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null &&
                                                          item.Sensor != null &&
                                                          item.Sensor.Equals(_engineCoolantTemperatureSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        #endregion .ctor

        #region Methods

        /// <summary>
        /// Raises change notifications on every entry so bound displays redraw them; the list
        /// contents and the selection are left as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            foreach (var availableSensor in AvailableSensors)
            {
                availableSensor.RaiseAllPropertiesChanged();
            }
        }

        #endregion Methods
    }
}

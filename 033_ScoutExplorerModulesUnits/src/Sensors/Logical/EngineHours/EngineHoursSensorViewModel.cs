/*
 * Lets the user choose which analog sensor of a terminal profile feeds an engine hours logical
 * sensor. The constructor lists the profile's analog sensors after a leading empty entry and
 * preselects the one already linked to the sensor. Changing SelectedSensor stores the chosen
 * analog sensor in the engine hours sensor object, sets IsChanged and notifies bindings.
 * UpdateSensors refreshes how the entries display without changing anything.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.EngineHours;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.EngineHours
{
    public class EngineHoursSensorViewModel : LogicalSensorViewModel
    {
        #region Fields

        private UnitViewModel _unit;
        private TerminalProfileDto _terminalProfile;
        /// <summary>
        /// Stands for no analog sensor; the setter recognises it by comparing against this
        /// instance, which is the one placed first in AvailableSensors.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly EngineHoursSensor _engineHoursSensor;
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
                // Reselecting the current entry changes nothing, so IsChanged is not set.
                if (_selectedSensor == value) return;

                // Null is stored as the empty entry, unless the current selection is already null,
                // in which case the check above returns first.
                _selectedSensor = value ?? _emptySensor;

                // Choosing the empty entry sets AnalogSensor to null; otherwise the entry's Sensor
                // is cast to AnalogSensor, which gives null for any other sensor type.
                _engineHoursSensor.AnalogSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as AnalogSensor : null;

                IsChanged = true;

                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        #endregion Properties

        #region .ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EngineHoursSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, EngineHoursSensor engineHoursSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _engineHoursSensor = engineHoursSensor;

            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            // Putting the empty entry first lets the fallback below choose it as the default.
            AvailableSensors.Insert(0, _emptySensor);

            // With a linked analog sensor, the entry whose Sensor Equals it is chosen, or null if
            // the profile has no such entry; without a link, the first entry, the empty one, is
            // chosen.
            SelectedSensor = _engineHoursSensor.AnalogSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null &&
                                                          item.Sensor != null &&
                                                          item.Sensor.Equals(_engineHoursSensor.AnalogSensor))
                : AvailableSensors.FirstOrDefault();
        }

        #endregion .ctor

        #region Methods

        /// <summary>
        /// Each entry raises notifications for all its properties, so bound displays refresh.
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

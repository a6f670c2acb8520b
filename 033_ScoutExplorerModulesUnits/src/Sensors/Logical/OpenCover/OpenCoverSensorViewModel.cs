/*
 * Lets the user choose which discrete sensor of a terminal profile drives an OpenCoverSensor. The
 * constructor fills AvailableSensors from the profile's discrete sensors, puts a "none" entry
 * first, and then selects the entry that matches the sensor's current DiscreteSensor. Each change
 * of SelectedSensor is written through to the OpenCoverSensor and sets IsChanged. OpenCoverView
 * calls UpdateSensors on load, and UpdateSensors has every list entry re-raise its property
 * notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.OpenCover;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.OpenCover
{
    public class OpenCoverSensorViewModel : LogicalSensorViewModel
    {
        #region Fields

        private UnitViewModel _unit;

        private TerminalProfileDto _terminalProfile;

        /// <summary>
        /// "None" entry wrapping a null sensor; selecting it clears the OpenCoverSensor's
        /// DiscreteSensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly OpenCoverSensor _openCoverSensor;

        private ObservableCollection<SensorViewModel> _availableSensors;

        private SensorViewModel _selectedSensor;

        #endregion

        #region Properties

        public UnitViewModel Unit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _unit; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _unit = value; }
        }

        public TerminalProfileDto TerminalProfile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _terminalProfile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _terminalProfile = value; }
        }


        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _availableSensors; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _availableSensors = value; }
        }

        public SensorViewModel SelectedSensor //discrete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedSensor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // If "none" is already selected, assigning null still gets past this check, so the
                // same entry is reassigned, IsChanged is set and the event is raised again.
                if (_selectedSensor == value) { return; }

                _selectedSensor = value ?? _emptySensor;
                // The as cast gives null for an entry whose Sensor is not a DiscreteSensor, so
                // choosing such an entry clears the link too.
                _openCoverSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as DiscreteSensor : null;

                IsChanged = true;
                RaisePropertyChanged(() => SelectedSensor);
            }
        }

        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public OpenCoverSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, OpenCoverSensor openCoverSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _openCoverSensor = openCoverSensor;
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(TerminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // This must run before the selection below, so that FirstOrDefault() lands on "none".
            // For example, three discrete sensors in the profile give four entries, with "none" at
            // index 0.
            AvailableSensors.Insert(0, _emptySensor);

            // If DiscreteSensor matches no entry, FirstOrDefault returns null and the setter
            // returns early on null == null, so SelectedSensor stays null. If an entry matches,
            // the full setter runs and IsChanged is true after construction.
            SelectedSensor = openCoverSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(openCoverSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSensors()
        {
            foreach (var item in AvailableSensors)
            {
                item.RaiseAllPropertiesChanged();
            }
        }
    }
}

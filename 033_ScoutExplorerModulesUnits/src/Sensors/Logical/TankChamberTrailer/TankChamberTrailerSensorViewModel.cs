using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTrailer;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TankChamberTrailer
{
    /// <summary>
    /// ViewModel of Tank chamber trailer sensor
    /// </summary>
    public class TankChamberTrailerSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Gets the unit
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// Gets the terminal profile
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// Stands for "no input": it wraps a null sensor and sits at index 0 of AvailableSensors.
        /// Selecting it clears the entity's discrete sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly TankChamberTrailerSensor _tankChamberTrailerSensor;

        /// <summary>
        /// Gets the available sensors that can be in column
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        private SensorViewModel _selectedSensor;

        /// <summary>
        /// Gets or sets the selected sensor
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;
                // A null value becomes the placeholder, so once constructed SelectedSensor is
                // never null.
                _selectedSensor = value ?? _emptySensor;
                // Updates the entity directly. The placeholder, or a sensor that is not a
                // DiscreteSensor, leaves it null.
                _tankChamberTrailerSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Scout.Plugins.Core.Sensors.Base.DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TankChamberTrailerSensorViewModel"/> class.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="terminalProfile">The terminal profile.</param>
        /// <param name="tankChamberTrailerSensor">The logical sensor entity.</param>
        public TankChamberTrailerSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile,
            TankChamberTrailerSensor tankChamberTrailerSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _tankChamberTrailerSensor = tankChamberTrailerSensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));

            // Has to precede the selection below, since FirstOrDefault then yields this
            // placeholder when no sensor is stored.
            AvailableSensors.Insert(0, _emptySensor);

            // Uses the setter. If the stored sensor has no Equals match among the profile's
            // inputs, the lookup gives null, so the placeholder is selected and the entity's
            // sensor becomes null.
            SelectedSensor = _tankChamberTrailerSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_tankChamberTrailerSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Updates the sensors.
        /// </summary>
        public void UpdateSensors()
        {
            // Re-raises the bindings of each entry, the placeholder as well.
            foreach (var item in AvailableSensors)
                item.RaiseAllPropertiesChanged();
        }
    }
}

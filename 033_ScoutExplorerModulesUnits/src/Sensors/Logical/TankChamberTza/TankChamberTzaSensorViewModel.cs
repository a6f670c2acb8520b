using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.TankChamberTza;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.TankChamberTza
{
    /// <summary>
    /// ViewModel of Tank chamber TZA sensor
    /// </summary>
    public class TankChamberTzaSensorViewModel : LogicalSensorViewModel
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
        /// Stands for "no input": it wraps a null sensor and is kept first in AvailableSensors.
        /// Choosing it clears the entity's discrete sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly TankChamberTzaSensor _tankChamberTzaSensor;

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
                // A null value is stored as the placeholder, so after construction SelectedSensor
                // is never null.
                _selectedSensor = value ?? _emptySensor;
                // Writes straight to the entity. The placeholder, or a sensor that is not a
                // DiscreteSensor, leaves it null.
                _tankChamberTzaSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Scout.Plugins.Core.Sensors.Base.DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TankChamberTzaSensorViewModel"/> class.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <param name="terminalProfile">The terminal profile.</param>
        /// <param name="tankChamberTzaSensor">The logical sensor entity.</param>
        public TankChamberTzaSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile,
            TankChamberTzaSensor tankChamberTzaSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _tankChamberTzaSensor = tankChamberTzaSensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));

            // Must come before the selection below, because with no stored sensor FirstOrDefault
            // picks this placeholder.
            AvailableSensors.Insert(0, _emptySensor);

            // Goes through the setter. A stored sensor with no Equals match in the profile gives
            // null, which the setter turns into the placeholder and a null entity sensor.
            SelectedSensor = _tankChamberTzaSensor.DiscreteSensor != null
                ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_tankChamberTzaSensor.DiscreteSensor))
                : AvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Updates the sensors.
        /// </summary>
        public void UpdateSensors()
        {
            // Refreshes the bindings of every entry, the placeholder included.
            foreach (var item in AvailableSensors)
                item.RaiseAllPropertiesChanged();
        }
    }
}

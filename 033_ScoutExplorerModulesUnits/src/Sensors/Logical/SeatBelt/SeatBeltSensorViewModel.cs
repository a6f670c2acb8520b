/*
 * Edits which discrete sensor a seat-belt sensor is bound to. The constructor builds the choice
 * list from the terminal profile's discrete sensors, puts an empty placeholder entry first, and
 * then selects the entry that matches the sensor's current binding. Setting SelectedSensor writes
 * the choice straight back into the SeatBeltSensor and marks the model changed. Picking the
 * placeholder clears the binding.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.LogicalSensors.SeatBelt;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.SeatBelt
{
    /// <summary>
    /// View model for a SeatBeltSensorView view.
    /// </summary>
    public class SeatBeltSensorViewModel : LogicalSensorViewModel
    {
        #region Fields

        /// <summary>
        /// Placeholder entry with no sensor behind it, meaning "no binding"; the setter recognises
        /// it by reference.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly SeatBeltSensor _seatBeltSensor;

        #endregion

        #region Properties

        /// <summary>
        /// Unit to which the sensor belongs to.
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// Terminal to which the sensor belongs to.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// All available sensors.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableSensors { get; private set; }

        /// <summary>
        /// Selected sensor.
        /// </summary>
        public SensorViewModel SelectedSensor
        {
            get { return _selectedSensor; }
            set
            {
                if (_selectedSensor == value)
                    return;

                // A null value maps to the placeholder, unless the current selection is already
                // null and the method returned above.
                _selectedSensor = value ?? _emptySensor;
                // The placeholder unbinds. Any other entry binds its Sensor, which becomes null
                // when that sensor is not a DiscreteSensor.
                _seatBeltSensor.DiscreteSensor = _selectedSensor != _emptySensor ? _selectedSensor.Sensor as Scout.Plugins.Core.Sensors.Base.DiscreteSensor : null;

                // This also runs for the initial selection made in the constructor.
                IsChanged = true;
                RaisePropertyChanged("SelectedSensor");
            }
        }
        private SensorViewModel _selectedSensor;
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SeatBeltSensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile, SeatBeltSensor seatBeltSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;
            _seatBeltSensor = seatBeltSensor;

            _emptySensor = new SensorViewModel(null, true);
            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // Index zero puts the placeholder at the top of the list and makes it the default pick
            // when nothing is bound.
            AvailableSensors.Insert(0, _emptySensor);

            // With a binding, the entry whose Sensor equals it is chosen via Equals; if none
            // matches, FirstOrDefault yields null. Without a binding, the placeholder at index
            // zero is chosen.
            SelectedSensor = _seatBeltSensor.DiscreteSensor != null ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_seatBeltSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates sensor models.
        /// </summary>
        public void UpdateSensors()
        {
            // Refreshes the bindings of every listed entry, placeholder included, without
            // rebuilding the collection.
            foreach (var sensor in AvailableSensors)
                sensor.RaiseAllPropertiesChanged();
        }


        #endregion
    }
}

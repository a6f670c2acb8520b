/*
 * Edits which analog and discrete terminal sensors feed a DrivingSafetySensor. The constructor
 * builds two choice lists from the terminal profile, each headed by one shared empty entry. It
 * then preselects the entries matching the sensors already assigned on the model, or the empty
 * entry if none is assigned. Each Selected… setter writes its choice straight back into the
 * wrapped DrivingSafetySensor, with null when the empty entry is chosen, and sets IsChanged.
 * UpdateSensors only re-raises property notifications on the listed entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.DrivingSafety;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.DrivingSafety
{
    /// <summary>
    /// Represents a driving safety sensor viewmodel
    /// </summary>
    public class DrivingSafetySensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Stored and exposed for binding only; the constructor reads nothing from it.
        /// </summary>
        public UnitViewModel Unit { get; private set; }

        /// <summary>
        /// The constructor reads only its SensorsSettings, once, to fill the two choice lists;
        /// later profile changes do not refresh them.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        /// <summary>
        /// The model being edited: every selection setter writes into it immediately, so changes
        /// apply without a separate save step here.
        /// </summary>
        private readonly DrivingSafetySensor _drivingSafetySensor;
        /// <summary>
        /// Empty sensor to enable 'unselection' a sensor
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        /// <summary>
        /// Gets or sets analog sensors available for setup
        /// </summary>
        public ObservableCollection<SensorViewModel> AnalogAvailableSensors { get; private set; }

        /// <summary>
        /// Gets or sets discrete sensors available for setup
        /// </summary>
        public ObservableCollection<SensorViewModel> DiscreteAvailableSensors { get; private set; }

        /// <summary>
        /// Backs the choice stored in DrivingSafetySensor.AnalogSensor; it stays null until the
        /// constructor assigns it.
        /// </summary>
        private SensorViewModel _selectedAccelerationsBrakingsSensor;
        public SensorViewModel SelectedAccelerationsBrakingsSensor
        {
            get { return _selectedAccelerationsBrakingsSensor; }
            set
            {
                if (_selectedAccelerationsBrakingsSensor == value)
                    return;

                // A null choice is stored as the empty entry, so a combo box clearing its value
                // reads back as the blank item.
                _selectedAccelerationsBrakingsSensor = value ?? _emptySensor;
                // The as cast also stores null if the chosen wrapper holds a sensor that is not an
                // AnalogSensor.
                _drivingSafetySensor.AnalogSensor = _selectedAccelerationsBrakingsSensor != _emptySensor
                                                              ? _selectedAccelerationsBrakingsSensor.Sensor as AnalogSensor
                                                              : null;
                // The constructor assigns all five selections through these setters, so IsChanged
                // is already true once construction finishes.
                IsChanged = true;
                RaisePropertyChanged("SelectedAccelerationsBrakingsSensor");
            }
        }

        private SensorViewModel _selectedAccelToSideSensor;
        public SensorViewModel SelectedAccelToSideSensor
        {
            get { return _selectedAccelToSideSensor; }
            set
            {
                // Unlike the discrete setters, a null value while the field is still null returns
                // here. So if the constructor's lookup finds no match, the selection stays null
                // and the model keeps its assigned sensor.
                if (_selectedAccelToSideSensor == value)
                    return;

                _selectedAccelToSideSensor = value ?? _emptySensor;
                _drivingSafetySensor.AccelToSideSensor = _selectedAccelToSideSensor != _emptySensor
                                                              ? _selectedAccelToSideSensor.Sensor as AnalogSensor
                                                              : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedAccelToSideSensor");
            }
        }

        private SensorViewModel _selectedMainBeamsSensor;
        public SensorViewModel SelectedMainBeamsSensor
        {
            get { return _selectedMainBeamsSensor; }
            set
            {
                // The extra null check lets a null value through on the first assignment. An
                // unmatched lookup in the constructor therefore selects the empty entry and clears
                // MainBeamsSensor on the model.
                if (_selectedMainBeamsSensor != null && _selectedMainBeamsSensor == value)
                    return;

                _selectedMainBeamsSensor = value ?? _emptySensor;
                _drivingSafetySensor.MainBeamsSensor = _selectedMainBeamsSensor != _emptySensor
                                                              ? _selectedMainBeamsSensor.Sensor as DiscreteSensor
                                                              : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedMainBeamsSensor");
            }
        }

        private SensorViewModel _selectedDippedBeamsSensor;
        public SensorViewModel SelectedDippedBeamsSensor
        {
            get { return _selectedDippedBeamsSensor; }
            set
            {
                if (_selectedDippedBeamsSensor != null && _selectedDippedBeamsSensor == value)
                    return;

                _selectedDippedBeamsSensor = value ?? _emptySensor;
                _drivingSafetySensor.DippedBeamsSensor = _selectedDippedBeamsSensor != _emptySensor
                                                              ? _selectedDippedBeamsSensor.Sensor as DiscreteSensor
                                                              : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedDippedBeamsSensor");
            }
        }

        private SensorViewModel _selectedSeatBeltSensor;
        public SensorViewModel SelectedSeatBeltSensor
        {
            get { return _selectedSeatBeltSensor; }
            set
            {
                if (_selectedSeatBeltSensor != null && _selectedSeatBeltSensor == value)
                    return;

                _selectedSeatBeltSensor = value ?? _emptySensor;
                _drivingSafetySensor.SeatBeltSensor = _selectedSeatBeltSensor != _emptySensor
                                                              ? _selectedSeatBeltSensor.Sensor as DiscreteSensor
                                                              : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSeatBeltSensor");
            }
        }

        public DrivingSafetySensorViewModel(UnitViewModel unit, TerminalProfileDto terminalProfile,
                                            DrivingSafetySensor drivingSafetySensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _drivingSafetySensor = drivingSafetySensor;

            // One instance is shared by both lists. Selection is tested by reference against it,
            // so the empty choice must be this exact object.
            _emptySensor = new SensorViewModel(null, true);

            // The empty entry goes first so that FirstOrDefault() without a predicate returns it.
            // Example: with analog sensors A1 and A2 the list is [empty, A1, A2].
            var analogSensors = new List<SensorViewModel> { _emptySensor };
            // Each profile sensor gets a new wrapper, so wrappers are never shared between
            // instances of this view model.
            analogSensors.AddRange(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));
            AnalogAvailableSensors = new ObservableCollection<SensorViewModel>(analogSensors);

            var discreteSensors = new List<SensorViewModel> { _emptySensor };
            discreteSensors.AddRange(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            DiscreteAvailableSensors = new ObservableCollection<SensorViewModel>(discreteSensors);

            // The model's sensor is matched by Equals on the wrapped sensor. Example: if
            // AnalogSensor equals A2, the A2 wrapper is selected; if it is null, the empty entry
            // is. The empty entry has a null Sensor, so the predicate skips it.
            SelectedAccelerationsBrakingsSensor = _drivingSafetySensor.AnalogSensor != null
                                  ? AnalogAvailableSensors.FirstOrDefault(item => item != null &&
                                                                                  item.Sensor != null && item.Sensor.Equals(_drivingSafetySensor.AnalogSensor))
                                                           : AnalogAvailableSensors.FirstOrDefault();

            SelectedAccelToSideSensor = _drivingSafetySensor.AccelToSideSensor != null
                                  ? AnalogAvailableSensors.FirstOrDefault(item => item != null &&
                                                                                  item.Sensor != null && item.Sensor.Equals(_drivingSafetySensor.AccelToSideSensor))
                                                           : AnalogAvailableSensors.FirstOrDefault();

            // Discrete selections follow the same lookup, but an unmatched sensor ends up as the
            // empty selection (see the setter's guard).
            SelectedMainBeamsSensor = _drivingSafetySensor.MainBeamsSensor != null
                                          ? DiscreteAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_drivingSafetySensor.MainBeamsSensor))
                                          : DiscreteAvailableSensors.FirstOrDefault();

            SelectedDippedBeamsSensor = _drivingSafetySensor.DippedBeamsSensor != null
                                          ? DiscreteAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_drivingSafetySensor.DippedBeamsSensor))
                                          : DiscreteAvailableSensors.FirstOrDefault();

            SelectedSeatBeltSensor = _drivingSafetySensor.SeatBeltSensor != null
                                          ? DiscreteAvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_drivingSafetySensor.SeatBeltSensor))
                                          : DiscreteAvailableSensors.FirstOrDefault();
        }

        /// <summary>
        /// Notify GUI that all sensors must be updated
        /// </summary>
        public void UpdateSensors()
        {
            // The shared empty entry sits in both lists, so it raises its notifications twice.
            foreach (var sensor in AnalogAvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
            foreach (var sensor in DiscreteAvailableSensors)
            {
                sensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

/*
 * Lets the user bind each slot of a MobileyeSensor (Fcw, Pcw, Ufwc, Ldw, Hmw, Tamper) to one of
 * the terminal profile's sensors. The constructor builds two choice lists, discrete and analog,
 * each headed by one shared empty entry. It then selects, for each slot, the entry whose sensor
 * equals the slot's current sensor. Each selection setter writes the chosen sensor straight into
 * the MobileyeSensor, or null for the empty entry, and sets IsChanged. UpdateSensors lets a view
 * re-raise change notifications on every listed entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Mobileye;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Mobileye
{
    public class MobileyeSensorViewModel : LogicalSensorViewModel
    {
        private readonly MobileyeSensor _mobileyeSensor;
        /// <summary>
        /// A single placeholder with no sensor, placed first in both lists; selecting it means "no
        /// sensor", and setters compare against this exact instance to write null into the slot.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        /// <summary>
        /// These fields start as null, so the constructor's first assignment to each property
        /// always passes the equality check.
        /// </summary>
        private SensorViewModel _selectedFcwSensor;
        private SensorViewModel _selectedPcwSensor;
        private SensorViewModel _selectedUfwcSensor;
        private SensorViewModel _selectedLdwSensor;
        private SensorViewModel _selectedHmwSensor;
        private SensorViewModel _selectedTamperSensor;

        #region Public Properties

        public SensorViewModel SelectedFcwSensor
        {
            get { return _selectedFcwSensor; }
            set
            {
                // The check runs before null is mapped to the empty entry, so setting null while
                // the empty entry is already selected still rewrites the slot and sets IsChanged.
                if (_selectedFcwSensor == value) return;
                _selectedFcwSensor = value ?? _emptySensor;

                // The `as` cast means an entry whose sensor is not a DiscreteSensor also leaves
                // the slot null.
                _mobileyeSensor.FcwSensor = _selectedFcwSensor != _emptySensor
                    ? _selectedFcwSensor.Sensor as DiscreteSensor
                    : null;

                // Set on every accepted assignment, including those made by the constructor, so a
                // freshly built view model already reports IsChanged as true.
                IsChanged = true;
                RaisePropertyChanged(() => SelectedFcwSensor);
            }
        }

        public SensorViewModel SelectedPcwSensor
        {
            get { return _selectedPcwSensor; }
            set
            {
                if (_selectedPcwSensor == value) return;
                _selectedPcwSensor = value ?? _emptySensor;

                _mobileyeSensor.PcwSensor = _selectedPcwSensor != _emptySensor
                    ? _selectedPcwSensor.Sensor as DiscreteSensor
                    : null;

                IsChanged = true;
                RaisePropertyChanged(() => SelectedPcwSensor);
            }
        }

        public SensorViewModel SelectedUfwcSensor
        {
            get { return _selectedUfwcSensor; }
            set
            {
                if (_selectedUfwcSensor == value) return;
                _selectedUfwcSensor = value ?? _emptySensor;

                _mobileyeSensor.UfwcSensor = _selectedUfwcSensor != _emptySensor
                    ? _selectedUfwcSensor.Sensor as DiscreteSensor
                    : null;

                IsChanged = true;
                RaisePropertyChanged(() => SelectedUfwcSensor);
            }
        }

        public SensorViewModel SelectedLdwSensor
        {
            get { return _selectedLdwSensor; }
            set
            {
                if (_selectedLdwSensor == value) return;
                _selectedLdwSensor = value ?? _emptySensor;

                // Ldw and Hmw take analog sensors and are filled from AnalogAvailableSensors; the
                // other four slots use the discrete list.
                _mobileyeSensor.LdwSensor = _selectedLdwSensor != _emptySensor
                    ? _selectedLdwSensor.Sensor as AnalogSensor
                    : null;

                IsChanged = true;
                RaisePropertyChanged(() => SelectedLdwSensor);
            }
        }

        public SensorViewModel SelectedHmwSensor
        {
            get { return _selectedHmwSensor; }
            set
            {
                if (_selectedHmwSensor == value) return;
                _selectedHmwSensor = value ?? _emptySensor;

                _mobileyeSensor.HmwSensor = _selectedHmwSensor != _emptySensor
                    ? _selectedHmwSensor.Sensor as AnalogSensor
                    : null;

                IsChanged = true;
                RaisePropertyChanged(() => SelectedHmwSensor);
            }
        }

        public SensorViewModel SelectedTamperSensor
        {
            get { return _selectedTamperSensor; }
            set
            {
                if (_selectedTamperSensor == value) return;
                _selectedTamperSensor = value ?? _emptySensor;

                _mobileyeSensor.TamperSensor = _selectedTamperSensor != _emptySensor
                    ? _selectedTamperSensor.Sensor as DiscreteSensor
                    : null;

                IsChanged = true;
                RaisePropertyChanged(() => SelectedTamperSensor);
            }
        }

        /// <summary>
        /// Kept so views can reach the profile whose sensor settings supplied both choice lists.
        /// </summary>
        public TerminalProfileDto TerminalProfile { get; private set; }

        public ObservableCollection<SensorViewModel> DiscreteAvailableSensors { get { return _discreteAvailableSensors; } }
        private readonly ObservableCollection<SensorViewModel> _discreteAvailableSensors;

        public ObservableCollection<SensorViewModel> AnalogAvailableSensors { get { return _analogAvailableSensors; } }
        private readonly ObservableCollection<SensorViewModel> _analogAvailableSensors;

        /// <summary>
        /// Re-raises all property notifications on each entry of both lists, so the shared empty
        /// entry is notified twice.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var source in DiscreteAvailableSensors)
                source.RaiseAllPropertiesChanged();
            foreach (var source in AnalogAvailableSensors)
                source.RaiseAllPropertiesChanged();
        }

        #endregion

        public MobileyeSensorViewModel(TerminalProfileDto terminalProfile, MobileyeSensor mobileyeSensor)
        {
            TerminalProfile = terminalProfile;
            _mobileyeSensor = mobileyeSensor;

            // Passing null as the sensor makes this entry's Sensor null, which the constructor's
            // lookups use to skip it.
            _emptySensor = new SensorViewModel(null, true);

            // The empty entry comes first so FirstOrDefault() on either list yields it when a slot
            // has no sensor.
            var discretSensors = new List<SensorViewModel> { _emptySensor };
            discretSensors.AddRange(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));

            var analogSensors = new List<SensorViewModel> { _emptySensor };
            analogSensors.AddRange(terminalProfile.SensorsSettings.GetAnalogSensors().Select(s => new SensorViewModel(s, true)));

            // The lists are built once here, so sensors later added to the profile's settings do
            // not appear until a new view model is built.
            _discreteAvailableSensors = new ObservableCollection<SensorViewModel>(discretSensors);
            _analogAvailableSensors = new ObservableCollection<SensorViewModel>(analogSensors);

            // Example: if FcwSensor holds a sensor not found among the profile's discrete sensors,
            // FirstOrDefault returns null. The setter then selects the empty entry and writes null
            // back to FcwSensor, clearing the stale link. If FcwSensor is already null, the first
            // entry, the empty one, is chosen.
            SelectedFcwSensor = _mobileyeSensor.FcwSensor != null
                ? DiscreteAvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(mobileyeSensor.FcwSensor))
                : DiscreteAvailableSensors.FirstOrDefault();

            SelectedPcwSensor = _mobileyeSensor.PcwSensor != null
                ? DiscreteAvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(mobileyeSensor.PcwSensor))
                : DiscreteAvailableSensors.FirstOrDefault();

            SelectedUfwcSensor = _mobileyeSensor.UfwcSensor != null
                ? DiscreteAvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(mobileyeSensor.UfwcSensor))
                : DiscreteAvailableSensors.FirstOrDefault();

            // Same lookup as the discrete slots, but against the analog list.
            SelectedLdwSensor = _mobileyeSensor.LdwSensor != null
                ? AnalogAvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(mobileyeSensor.LdwSensor))
                : AnalogAvailableSensors.FirstOrDefault();

            SelectedHmwSensor = _mobileyeSensor.HmwSensor != null
                ? AnalogAvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(mobileyeSensor.HmwSensor))
                : AnalogAvailableSensors.FirstOrDefault();

            SelectedTamperSensor = _mobileyeSensor.TamperSensor != null
                ? DiscreteAvailableSensors.FirstOrDefault(item => item?.Sensor != null && item.Sensor.Equals(mobileyeSensor.TamperSensor))
                : DiscreteAvailableSensors.FirstOrDefault();
        }
    }
}

/*
 * View model that lets the user choose which discrete sensor from the terminal profile drives the
 * left filling-module-opening logical sensor. The constructor lists the profile's discrete
 * sensors, puts one placeholder entry holding no sensor at index 0, and preselects either the
 * entry matching the sensor's current DiscreteSensor or the placeholder. Setting SelectedSensor
 * writes the choice straight into the wrapped sensor object, clearing it for the placeholder, and
 * marks the model changed. UpdateSensors re-raises notifications on every entry so bound views
 * refresh.
 */
using JetBrains.Annotations;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FillingModuleOpening;
using Scout.Plugins.Core.TerminalProfiles;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FillingModuleOpening
{
    public class LeftFillingModuleOpeningSensorViewModel : LogicalSensorViewModel
    {
        private UnitViewModel _unit;
        private TerminalProfileDto _terminalProfile;

        /// <summary>
        /// Means "no sensor"; the setter checks for it by reference, so this exact instance must
        /// stay in AvailableSensors.
        /// </summary>
        private readonly SensorViewModel _emptySensor;

        private readonly FillingLeftModuleOpeningSensor _fillingModuleOpeningSensor;

        private ObservableCollection<SensorViewModel> _availableSensors;
        private SensorViewModel _selectedSensor;

        #region Properties

        public UnitViewModel Unit
        {
            get => _unit;
            private set => _unit = value;
        }

        public TerminalProfileDto TerminalProfile
        {
            get => _terminalProfile;
            private set => _terminalProfile = value;
        }

        public ObservableCollection<SensorViewModel> AvailableSensors
        {
            get => _availableSensors;
            private set => _availableSensors = value;
        }

        public SensorViewModel SelectedSensor
        {
            get => _selectedSensor;
            set
            {
                if (_selectedSensor == value)
                {
                    return;
                }

                // Null is replaced by the placeholder, which then maps to a null DiscreteSensor on
                // the wrapped sensor.
                _selectedSensor = value ?? _emptySensor;
                _fillingModuleOpeningSensor.DiscreteSensor = (_selectedSensor != _emptySensor) ? _selectedSensor.Sensor as DiscreteSensor : null;
                IsChanged = true;
                RaisePropertyChanged(nameof(SelectedSensor));
            }
        }

        #endregion // Properties

        public LeftFillingModuleOpeningSensorViewModel([NotNull] UnitViewModel unit, [NotNull] TerminalProfileDto terminalProfile, [NotNull] FillingLeftModuleOpeningSensor fillingModuleOpeningSensor)
        {
            Unit = unit;
            TerminalProfile = terminalProfile;

            _fillingModuleOpeningSensor = fillingModuleOpeningSensor;
            _emptySensor = new SensorViewModel(null, true);

            AvailableSensors = new ObservableCollection<SensorViewModel>(terminalProfile.SensorsSettings.GetDiscreteSensors().Select(s => new SensorViewModel(s, true)));
            // At index 0, the placeholder is what FirstOrDefault picks when no sensor is assigned.
            AvailableSensors.Insert(0, _emptySensor);

            // If the assigned DiscreteSensor equals no entry, FirstOrDefault returns null; that
            // matches the still-null field, so the setter returns early, leaving SelectedSensor
            // null and the sensor untouched. Any other result runs the full setter, so IsChanged
            // becomes true during construction.
            SelectedSensor = (_fillingModuleOpeningSensor.DiscreteSensor != null) ? AvailableSensors.FirstOrDefault(item => item != null && item.Sensor != null && item.Sensor.Equals(_fillingModuleOpeningSensor.DiscreteSensor)) : AvailableSensors.FirstOrDefault();
        }

        public void UpdateSensors()
        {
            foreach (var availableSensor in AvailableSensors)
            {
                availableSensor.RaiseAllPropertiesChanged();
            }
        }
    }
}

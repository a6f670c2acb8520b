/*
 * Lets the user link a fueler DUT logical sensor to three other logical sensors from the same
 * terminal profile: a fuel level sensor, a section sensor and a fueler ID sensor. The constructor
 * builds one pick list per link from the profile's logical sensors, filtered by sensor type and
 * headed by an "empty" placeholder entry. It then selects the entries matching the sensor's
 * current links. Each selection setter writes straight through to the wrapped sensor, storing null
 * when the placeholder is picked, and marks the view model changed. UpdateSensors re-raises
 * property notifications on every listed entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSect;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerDUT;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
    namespace FuelerDut
        {
        public class FuelerDutSensorViewModel : LogicalSensorViewModel
            {
            private readonly FuelerDutSensor _fuelerDutSensor;
            /// <summary>
            /// The same placeholder instance heads both the fuel level list and the fueler ID list.
            /// The setters recognise it by reference, so it must not be replaced by an equal copy.
            /// </summary>
            private readonly SensorViewModel _emptySensor;
            private readonly SensorSectViewModel _emptySensorSect;
            private SensorViewModel _selectedFuelLevelSensor;
            private SensorSectViewModel _selectedSectSensor;
            private SensorViewModel _selectedRfidSensor;
            /// <summary>
            /// Created once in the constructor and exposed as the same instances through the
            /// Available properties. Items are never added or removed here afterwards.
            /// </summary>
            private readonly ObservableCollection<SensorViewModel> fuelLevelSensors;
            private readonly ObservableCollection<SensorSectViewModel> fuelerSectSensors;
            private readonly ObservableCollection<SensorViewModel> fuelerIdSensors;

            private TerminalProfileDto terminalProfile;

            public ObservableCollection<SensorViewModel> AvailableFuelLevelSensors
                {
                get { return fuelLevelSensors; }
                }

            public ObservableCollection<SensorSectViewModel> AvailableFuelerSectSensors
                {
                get { return fuelerSectSensors; }
                }

            public ObservableCollection<SensorViewModel> AvailableFuelerIdSensors
                {
                get { return fuelerIdSensors; }
                }

            public TerminalProfileDto TerminalProfile
                {
                get => terminalProfile;
                // Only assigned in the constructor.
                private set => terminalProfile = value;
                }

            public FuelerDutSensorViewModel(TerminalProfileDto terminalProfile, FuelerDutSensor fuelerDutSensor)
            {
                TerminalProfile = terminalProfile;

                _fuelerDutSensor = fuelerDutSensor;
                // The placeholders wrap a null sensor and stand for "no link".
                _emptySensor = new SensorViewModel(null, true);
                _emptySensorSect = new SensorSectViewModel(null, true);

                // The placeholder is put first so it sits ahead of every profile sensor in the
                // list.
                List<SensorViewModel> fuelLevelSensorsLi = new List<SensorViewModel> { _emptySensor };
                fuelLevelSensorsLi.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                    .Where(s => s.SensorType == Scout.Plugins.Core.Sensors.SensorType.Fuel)
                    .Select(s => new SensorViewModel(s as FuelLevelSensor, true)));

                List<SensorSectViewModel> fuelerSectSensorsLi = new List<SensorSectViewModel> { _emptySensorSect };
                fuelerSectSensorsLi.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                    .Where(s => s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelerSect)
                    .Select(s => new SensorSectViewModel(s as FuelerSectSensor, true)));

                List<SensorViewModel> fuelerIdSensorsLi = new List<SensorViewModel> { _emptySensor };
                fuelerIdSensorsLi.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                    .Where(s => s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelerId)
                    .Select(s => new SensorViewModel(s as FuelerIdSensor, true)));

                fuelLevelSensors = new ObservableCollection<SensorViewModel>(fuelLevelSensorsLi);
                fuelerSectSensors = new ObservableCollection<SensorSectViewModel>(fuelerSectSensorsLi);
                fuelerIdSensors = new ObservableCollection<SensorViewModel>(fuelerIdSensorsLi);

                // Matching calls Equals on the linked sensor and skips entries whose Sensor is
                // null. Because this assignment goes through the setter, construction writes the
                // matched sensor back to _fuelerDutSensor and sets IsChanged.
                SelectedFuelLevelSensor = fuelerDutSensor.FuelSensor != null ? fuelLevelSensorsLi.FirstOrDefault(item => item.Sensor != null && fuelerDutSensor.FuelSensor.Equals(item.Sensor)) : _emptySensor;
                // FirstOrDefault gives null when the linked sensor is not in the profile. The
                // setter ignores that first null because the field is still null. This fallback
                // then selects the placeholder, which clears the link to null.
                if (SelectedFuelLevelSensor == null)
                    {
                    SelectedFuelLevelSensor = _emptySensor;
                    }

                // Same matching and write-back as the fuel level link, applied to the section
                // sensor list.
                SelectedSectSensor = fuelerDutSensor.SectionSensor != null ? fuelerSectSensorsLi.FirstOrDefault(item => item.Sensor != null && fuelerDutSensor.SectionSensor.Equals(item.Sensor)) : _emptySensorSect;
                if (SelectedSectSensor == null)
                    {
                    SelectedSectSensor = _emptySensorSect;
                    }

                // Same matching and write-back, applied to the fueler ID list for the RFIDReader
                // link.
                SelectedRfidSensor = fuelerDutSensor.RFIDReader != null ? fuelerIdSensorsLi.FirstOrDefault(item => item.Sensor != null && fuelerDutSensor.RFIDReader.Equals(item.Sensor)) : _emptySensor;
                if (SelectedRfidSensor == null)
                    {
                    SelectedRfidSensor = _emptySensor;
                    }
                }

            public SensorViewModel SelectedFuelLevelSensor
                {
                get => _selectedFuelLevelSensor;
                set
                    {
                    // Reference comparison. Reselecting the current item leaves IsChanged and the
                    // sensor untouched.
                    if (_selectedFuelLevelSensor == value)
                        return;

                    // A null selection is treated as choosing the placeholder.
                    _selectedFuelLevelSensor = value ?? _emptySensor;

                    // Placeholder maps to a null link; any other entry stores its wrapped sensor
                    // cast to FuelLevelSensor.
                    _fuelerDutSensor.FuelSensor = _selectedFuelLevelSensor != _emptySensor ? _selectedFuelLevelSensor.Sensor as FuelLevelSensor : null;

                    IsChanged = true;
                    RaisePropertyChanged(() => SelectedFuelLevelSensor);
                    }
                }

            public SensorSectViewModel SelectedSectSensor
                {
                get => _selectedSectSensor;
                set
                    {
                    if (_selectedSectSensor == value)
                        return;

                    _selectedSectSensor = value ?? _emptySensorSect;
                    // Same write-through as the fuel level link, using the section placeholder and
                    // FuelerSectSensor.
                    _fuelerDutSensor.SectionSensor = _selectedSectSensor != _emptySensorSect ? _selectedSectSensor.Sensor as FuelerSectSensor : null;

                    IsChanged = true;
                    RaisePropertyChanged(() => SelectedSectSensor);
                    }
                }

            public SensorViewModel SelectedRfidSensor
                {
                get => _selectedRfidSensor;
                set
                    {
                    if (_selectedRfidSensor == value)
                        return;

                    _selectedRfidSensor = value ?? _emptySensor;
                    // Same write-through into RFIDReader, using the shared placeholder and
                    // FuelerIdSensor.
                    _fuelerDutSensor.RFIDReader = _selectedRfidSensor != _emptySensor ? _selectedRfidSensor.Sensor as FuelerIdSensor : null;

                    IsChanged = true;
                    RaisePropertyChanged(() => SelectedRfidSensor);
                    }
                }

            /// <summary>
            /// Only raises notifications and changes no selection or link. Because the shared
            /// placeholder sits in two lists, it is notified twice.
            /// </summary>
            public void UpdateSensors()
                {
                foreach (SensorViewModel item in AvailableFuelLevelSensors)
                    {
                    item.RaiseAllPropertiesChanged();
                    }

                foreach (SensorSectViewModel item in AvailableFuelerSectSensors)
                    {
                    item.RaiseAllPropertiesChanged();
                    }

                foreach (SensorViewModel item in AvailableFuelerIdSensors)
                    {
                    item.RaiseAllPropertiesChanged();
                    }
                }
            }
        }
    }

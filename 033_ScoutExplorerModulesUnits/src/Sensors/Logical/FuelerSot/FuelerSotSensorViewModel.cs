/*
 * Exposes a fueler sensor's settings as bindable properties and writes every accepted edit
 * straight back into the wrapped sensor object. The constructor builds three choice lists from the
 * terminal profile's logical sensors: fuel counting, fueler section and fueler ID. Each list
 * starts with a placeholder entry that stands for "no sensor". The constructor then selects the
 * entries that match the sensor's current links and copies its scalar settings into fields. Each
 * setter clamps its value to a fixed range, updates the sensor, raises change notification and
 * sets IsChanged. UpdateSensors refreshes the bindings of every listed entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSect;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelCounting;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerId;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSect;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelerSOT;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelerSot
{
    /// <summary>
    /// Every public property reads from a private field or from the sensor itself. Every setter
    /// writes through to _fuelerSotSensor at once, so the sensor passed to the constructor is
    /// edited in place rather than on a later commit.
    /// </summary>
    public class FuelerSotSensorViewModel : LogicalSensorViewModel
    {
        #region Private Members

        /// <summary>
        /// The sensor object being edited; the setters write into it directly.
        /// </summary>
        private readonly FuelerSotSensor _fuelerSotSensor;
        /// <summary>
        /// Placeholder that wraps no sensor. The same instance is placed at the head of both the
        /// counting list and the fueler ID list, and the setters compare against it by reference to
        /// decide when to store null on the sensor.
        /// </summary>
        private readonly SensorViewModel _emptySensor;
        private readonly SensorSectViewModel _emptySensorSect;
        /// <summary>
        /// Backing fields for the four drop-down selections. After construction each one holds a
        /// list entry or a placeholder, not null.
        /// </summary>
        private SensorViewModel _selectedCountingSensor;
        private SensorSectViewModel _selectedSectSensor;
        private SensorViewModel _selectedReceiverSensor;
        private SensorViewModel _selectedFuelerSensor;
        /// <summary>
        /// Read-only lists, filled once in the constructor. They do not track later changes to the
        /// terminal profile.
        /// </summary>
        private readonly ObservableCollection<SensorViewModel> _availableCountingSensors;
        private readonly ObservableCollection<SensorSectViewModel> _availableFuelerSectSensors;
        private readonly ObservableCollection<SensorViewModel> _availableFuelerIdSensors;
        private TerminalProfileDto _terminalProfileDto;
        private bool _useFuelerDriverId;
        /// <summary>
        /// Kept as a nullable double for the input control. The setters ignore a null value, so the
        /// sensor's TimeOutValue stays as it was.
        /// </summary>
        private double? _timeOutValueSeconds;
        private TimeSpan _identificationTimeout;
        private TimeSpan _sessionTimeout;
        /// <summary>
        /// Stored inverted; the IncludeMovings property negates it in both directions.
        /// </summary>
        private bool _doNotIncludeMovings;
        private bool _includeBreaks;
        private double? _minManagedDefuelingL;
        private double? _minUnmanagedDefuelingL;
        private double? _maxDefuelingL;

        #endregion Private Members

        #region Constructors
        public FuelerSotSensorViewModel(TerminalProfileDto terminalProfile, FuelerSotSensor fuelerSotSensor)
        {
            TerminalProfile = terminalProfile;
            _fuelerSotSensor = fuelerSotSensor;
            // The placeholders are created before the lists because every list must start with
            // one.
            _emptySensor = new SensorViewModel(null, true);
            _emptySensorSect = new SensorSectViewModel(null, true);
            
            // The lists are filtered by SensorType, so the "as" casts in the Select calls match
            // the element type.
            var fuelingSensors = new List<SensorViewModel>() { _emptySensor };
            fuelingSensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                .Where(s => s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelCounting).Select(s => new SensorViewModel((s as FuelCountingSensor), true)));

            var sectSensors = new List<SensorSectViewModel>() { _emptySensorSect };
            sectSensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                .Where(s => s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelerSect).Select(s => new SensorSectViewModel((s as FuelerSectSensor), true)));

            // The RFID reader choice and the fueler driver ID choice both come from this single
            // FuelerId list.
            var fuelerSensors = new List<SensorViewModel>() { _emptySensor };
            fuelerSensors.AddRange(terminalProfile.SensorsSettings.GetLogicalSensors()
                .Where(s => s.SensorType == Scout.Plugins.Core.Sensors.SensorType.FuelerId).Select(s => new SensorViewModel((s as FuelerIdSensor), true)));
            
            _availableCountingSensors = new ObservableCollection<SensorViewModel>(fuelingSensors);
            _availableFuelerSectSensors = new ObservableCollection<SensorSectViewModel>(sectSensors);
            _availableFuelerIdSensors = new ObservableCollection<SensorViewModel>(fuelerSensors);

            #region initializations

            // The match uses the sensor's Equals, and the placeholder is skipped because its
            // Sensor is null. If no entry matches, FirstOrDefault yields null. The setter returns
            // early on null because the field is still null, and the next line then stores the
            // placeholder. Going through the setter also writes the link back to the sensor and
            // sets IsChanged.
            SelectedCountingSensor = fuelerSotSensor.FuelCountingSensor != null ? fuelingSensors.FirstOrDefault(item => item.Sensor != null && fuelerSotSensor.FuelCountingSensor.Equals(item.Sensor)) : _emptySensor;
            if(SelectedCountingSensor == null)
                SelectedCountingSensor = _emptySensor;

            // Same lookup as for the counting sensor, but over the section list, falling back to
            // _emptySensorSect.
            if (fuelerSotSensor.SectionSensor != null)
            {
                SelectedSectSensor = FuelerSectAvailableSensors.FirstOrDefault(item => item.Sensor != null && fuelerSotSensor.SectionSensor.Equals(item.Sensor));
                if(SelectedSectSensor == null)
                    SelectedSectSensor = _emptySensorSect;
            }
            else
            {
                SelectedSectSensor = _emptySensorSect;
            }

            // The receiver and the fueler driver ID are both looked up in the FuelerId list, so
            // both can resolve to the same entry.
            SelectedReceiverSensor = fuelerSotSensor.RFIDReader != null ? AvailableFuelerIdSensors.FirstOrDefault(item => item.Sensor != null && fuelerSotSensor.RFIDReader.Equals(item.Sensor)) : _emptySensor;
            if (SelectedReceiverSensor == null)
                SelectedReceiverSensor = _emptySensor;

            SelectedFuelerSensor = fuelerSotSensor.FuelerDriverId != null ? AvailableFuelerIdSensors.FirstOrDefault(item => item.Sensor != null && fuelerSotSensor.FuelerDriverId.Equals(item.Sensor)) : _emptySensor;
            if (SelectedFuelerSensor == null)
                SelectedFuelerSensor = _emptySensor;

            // From here the fields are assigned directly, not through the setters, so no clamping,
            // write-back or notification happens for these initial values.
            _useFuelerDriverId = fuelerSotSensor.UseFuelerDriverId;
            // The value is rounded to whole seconds before it is stored, so a 45.6 s timeout shows
            // as 46. It is not clamped to the 30–999 range here.
            _timeOutValueSeconds = (int) Math.Round(fuelerSotSensor.TimeOutValue.TotalSeconds);
            _identificationTimeout = fuelerSotSensor.IdentificationTimeout;
            _sessionTimeout = fuelerSotSensor.SessionTimeout;
            _doNotIncludeMovings = fuelerSotSensor.DoNotIncludeMovings;
            _minManagedDefuelingL = fuelerSotSensor.MinManagedDefuelingL;
            _minUnmanagedDefuelingL = fuelerSotSensor.MinUnmanagedDefuelingL;
            _maxDefuelingL = fuelerSotSensor.MaxDefuelingL;

            _includeBreaks = fuelerSotSensor.IncludeBreaks; 

            #endregion
        }
        #endregion

        #region Public Properties

        public ObservableCollection<SensorViewModel> AvailableCountingSensors
        {
            get { return _availableCountingSensors; }
        }

        public ObservableCollection<SensorSectViewModel> FuelerSectAvailableSensors
        {
            get { return _availableFuelerSectSensors; }
        }

        public ObservableCollection<SensorViewModel> AvailableFuelerIdSensors
        {
            get { return _availableFuelerIdSensors; }
        }

        public TerminalProfileDto TerminalProfile
        {
            get { return _terminalProfileDto; }
            private set { _terminalProfileDto = value; }
        }

        /// <summary>
        /// Changing the selection relinks the sensor's FuelCountingSensor. Choosing the placeholder
        /// clears it to null.
        /// </summary>
        public SensorViewModel SelectedCountingSensor
        {
            get { return _selectedCountingSensor; }
            set
            {
                if (_selectedCountingSensor == value) return;
                // A null value is replaced by the placeholder, so this selection never becomes
                // null.
                _selectedCountingSensor = value ?? _emptySensor;
                // The reference comparison against the shared placeholder decides between
                // unlinking and storing the chosen wrapper's sensor.
                _fuelerSotSensor.FuelCountingSensor = _selectedCountingSensor != _emptySensor ? _selectedCountingSensor.Sensor as FuelCountingSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedCountingSensor");
            }
        }

        /// <summary>
        /// Sets the sensor's FuelerDriverId from the FuelerId list; the placeholder clears it.
        /// </summary>
        public SensorViewModel SelectedFuelerSensor
        {
            get { return _selectedFuelerSensor; }
            set
            {
                if (_selectedFuelerSensor == value) return;
                // Unlike the counting selection, a null value keeps the previous entry but still
                // goes on to rewrite the sensor link, set IsChanged and raise the notification.
                _selectedFuelerSensor = value ?? _selectedFuelerSensor;
                _fuelerSotSensor.FuelerDriverId = _selectedFuelerSensor != _emptySensor ? _selectedFuelerSensor.Sensor as FuelerIdSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedFuelerSensor");
            }
        }

        /// <summary>
        /// Sets the sensor's SectionSensor. It is compared against the section placeholder, not the
        /// shared SensorViewModel one.
        /// </summary>
        public SensorSectViewModel SelectedSectSensor
        {
            get { return _selectedSectSensor; }
            set
            {
                if (_selectedSectSensor == value) return;
                // A null value keeps the current section entry, the same way the fueler selection
                // does.
                _selectedSectSensor = value  ?? _selectedSectSensor;
                _fuelerSotSensor.SectionSensor = _selectedSectSensor != _emptySensorSect ? _selectedSectSensor.Sensor as FuelerSectSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedSectSensor");
            }
        }

        /// <summary>
        /// Sets the sensor's RFIDReader from the same FuelerId list that SelectedFuelerSensor uses.
        /// </summary>
        public SensorViewModel SelectedReceiverSensor
        {
            get { return _selectedReceiverSensor; }
            set
            {
                if (_selectedReceiverSensor == value) return;
                _selectedReceiverSensor = value ?? _selectedReceiverSensor;
                _fuelerSotSensor.RFIDReader = _selectedReceiverSensor != _emptySensor ? _selectedReceiverSensor.Sensor as FuelerIdSensor : null;
                IsChanged = true;
                RaisePropertyChanged("SelectedReceiverSensor");
            }
        }

        /// <summary>
        /// Only writes through when the value actually changes.
        /// </summary>
        public bool UseFuelerDriverId {
            get { return _useFuelerDriverId; }
            set
            {
                if (_useFuelerDriverId == value) return;
                _useFuelerDriverId = value;
                _fuelerSotSensor.UseFuelerDriverId = _useFuelerDriverId;
                RaisePropertyChanged("UseFuelerDriverId");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Has no backing field and no equality check. Every assignment, even of the same value,
        /// writes to the sensor, raises the notification and sets IsChanged.
        /// </summary>
        public bool UseTimeOut
        {
            get { return _fuelerSotSensor.UseTimeOut; }
            set
            { 
                _fuelerSotSensor.UseTimeOut = value; 
                RaisePropertyChanged("UseTimeOut");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Clamping range for TimeOutValueSeconds, in seconds.
        /// </summary>
        public static int MinTimeOutValue { get { return 30; } }
        public static int MaxTimeOutValue { get { return 999; } }
        /// <summary>
        /// Edited in seconds and stored on the sensor as a TimeSpan.
        /// </summary>
        public double? TimeOutValueSeconds
        {
            get
            {
                return _timeOutValueSeconds;
            }
            set
            {
                if (_timeOutValueSeconds == value) return;
                // A null value (for example a cleared input box) leaves both the field and the
                // sensor unchanged. The notification is still raised, so the binding re-reads the
                // last valid value.
                if (value.HasValue)
                {
                    // Values outside the range are clamped, not rejected: 10 becomes 30 and 1500
                    // becomes 999.
                    if (value < MinTimeOutValue)
                        _timeOutValueSeconds = MinTimeOutValue;
                    else if (value > MaxTimeOutValue)
                        _timeOutValueSeconds = MaxTimeOutValue;
                    else
                        _timeOutValueSeconds = value;
                    _fuelerSotSensor.TimeOutValue = TimeSpan.FromSeconds(_timeOutValueSeconds.Value);
                    IsChanged = true;
                }
                RaisePropertyChanged("TimeOutValueSeconds");
            }
        }

        /// <summary>
        /// The identification timeout may range from zero up to 23:59:59.
        /// </summary>
        public static TimeSpan MinIdentificationTimeout { get { return new TimeSpan(0, 0, 0); } }
        public static TimeSpan MaxIdentificationTimeout { get { return new TimeSpan(23, 59, 59); } }

        public TimeSpan IdentificationTimeout
        {
            get { return _identificationTimeout; }
            set
            {
                // The value is clamped into the range before it is stored on the sensor, so a
                // binding may read back a value other than the one it wrote.
                if (_identificationTimeout == value) return;

                if (value < MinIdentificationTimeout)
                    _identificationTimeout = MinIdentificationTimeout;
                else if (value > MaxIdentificationTimeout)
                    _identificationTimeout = MaxIdentificationTimeout;
                else
                    _identificationTimeout = value;

                _fuelerSotSensor.IdentificationTimeout = _identificationTimeout;
                RaisePropertyChanged("IdentificationTimeout");
                IsChanged = true;
            }
        }

        /// <summary>
        /// The session timeout has a floor of one minute, so 00:00:30 is stored as 00:01:00.
        /// </summary>
        public static TimeSpan MinSessionTimeout { get { return new TimeSpan(0, 1, 0); } }
        public static TimeSpan MaxSessionTimeout { get { return new TimeSpan(23, 59, 59); } }

        public TimeSpan SessionTimeout
        {
            get { return _sessionTimeout; }
            set
            {
                if (_sessionTimeout == value) return;

                if (value < MinSessionTimeout)
                    _sessionTimeout = MinSessionTimeout;
                else if (value > MaxSessionTimeout)
                    _sessionTimeout = MaxSessionTimeout;
                else
                    _sessionTimeout = value;
                
                _fuelerSotSensor.SessionTimeout = _sessionTimeout;
                RaisePropertyChanged("SessionTimeout");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Shows the sensor's DoNotIncludeMovings flag inverted. Setting true stores false on the
        /// sensor.
        /// </summary>
        public bool IncludeMovings
        {
            get { return !(_doNotIncludeMovings); }
            set
            {
                // There is no equality check, so every assignment sets IsChanged.
                _doNotIncludeMovings = !value;
                _fuelerSotSensor.DoNotIncludeMovings = _doNotIncludeMovings;
                RaisePropertyChanged("IncludeMovings");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Unlike IncludeMovings, this flag maps straight onto the sensor with no inversion.
        /// </summary>
        public bool IncludeBreaks
        {
            get { return _includeBreaks; }
            set
            {
                _includeBreaks = value;
                _fuelerSotSensor.IncludeBreaks = _includeBreaks;
                RaisePropertyChanged("IncludeBreaks");
                IsChanged = true;
               
            }
        }

        /// <summary>
        /// Range limits, in litres, for the minimum managed defueling.
        /// </summary>
        public static int MinMinManagedDefuelingL
        {
            get { return 0; }
        }

        public static int MaxMinManagedDefuelingL
        {
            get { return 1000; }
        }

        /// <summary>
        /// Follows the same pattern as TimeOutValueSeconds: a null value is ignored, and other
        /// values are clamped to 0–1000.
        /// </summary>
        public double? MinManagedDefuelingL
        {
            get
            {
                return _minManagedDefuelingL;
            }
            set
            {
                if (_minManagedDefuelingL == value) return;

                if (value.HasValue)
                {
                    if (value < MinMinManagedDefuelingL)
                        _minManagedDefuelingL = MinMinManagedDefuelingL;
                    else if (value > MaxMinManagedDefuelingL)
                        _minManagedDefuelingL = MaxMinManagedDefuelingL;
                    else
                        _minManagedDefuelingL = value;

                    // The view model keeps the fractional value, but the sensor gets it truncated
                    // to int. For example, 12.7 is shown as 12.7 but stored on the sensor as 12.
                    _fuelerSotSensor.MinManagedDefuelingL = (int)_minManagedDefuelingL.Value;
                    IsChanged = true;
                }
                RaisePropertyChanged("MinManagedDefuelingL");
            }
        }

        public static int MinMinUnmanagedDefuelingL
        {
            get { return 0; }
        }

        public static int MaxMinUnmanagedDefuelingL
        {
            get { return 1000; }
        }

        /// <summary>
        /// Same clamp and truncation rules as MinManagedDefuelingL, over the same 0–1000 range.
        /// </summary>
        public double? MinUnmanagedDefuelingL
        {
            get
            {
                return _minUnmanagedDefuelingL;
            }
            set
            {
                if (_minUnmanagedDefuelingL == value) return;

                if (value.HasValue)
                {
                    if (value < MinMinUnmanagedDefuelingL)
                        _minUnmanagedDefuelingL = MinMinUnmanagedDefuelingL;
                    else if (value > MaxMinUnmanagedDefuelingL)
                        _minUnmanagedDefuelingL = MaxMinUnmanagedDefuelingL;
                    else
                        _minUnmanagedDefuelingL = value;

                    _fuelerSotSensor.MinUnmanagedDefuelingL = (int)_minUnmanagedDefuelingL.Value;
                    IsChanged = true;
                }
                RaisePropertyChanged("MinUnmanagedDefuelingL");
            }
        }

        public static int MinMaxDefuelingL
        {
            get { return 0; }
        }

        public static int MaxMaxDefuelingL
        {
            get { return 100000; }
        }

        /// <summary>
        /// Upper limit for defueling, clamped to 0–100000. A value of 250000 becomes 100000.
        /// </summary>
        public double? MaxDefuelingL
        {
            get
            {
                return _maxDefuelingL;
            }
            set
            {
                if (_maxDefuelingL == value) return;

                if (value.HasValue)
                {
                    if (value < MinMaxDefuelingL)
                        _maxDefuelingL = MinMaxDefuelingL;
                    else if (value > MaxMaxDefuelingL)
                        _maxDefuelingL = MaxMaxDefuelingL;
                    else
                        _maxDefuelingL = value;

                    // Truncated to int when written to the sensor, just like the two minimum
                    // thresholds.
                    _fuelerSotSensor.MaxDefuelingL = (int)_maxDefuelingL.Value;
                    IsChanged = true;
                }
                // Raised even when a null input was ignored, so the bound control shows the
                // retained value again.
                RaisePropertyChanged("MaxDefuelingL");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Raises change notification for every property of every entry in the three lists, so the
        /// bound controls re-read the wrapped sensors' current data. The shared _emptySensor sits
        /// in two of the lists, so it is refreshed twice.
        /// </summary>
        public void UpdateSensors()
        {
            foreach (var availableSensor in AvailableCountingSensors)
                availableSensor.RaiseAllPropertiesChanged();

            foreach (var availableSensor in FuelerSectAvailableSensors)
                availableSensor.RaiseAllPropertiesChanged();

            foreach (var availableSensor in AvailableFuelerIdSensors)
                availableSensor.RaiseAllPropertiesChanged();
        }

        #endregion Public Methods
    }
}

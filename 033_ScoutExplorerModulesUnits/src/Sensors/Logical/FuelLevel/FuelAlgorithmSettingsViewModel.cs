/*
 * Backs a dialog that edits fuel-level algorithm settings held in an IxvoZoSettings object. The
 * dialog edits numeric values through text fields and flags through booleans, and it can reset the
 * settings to defaults or load and save them as XML. Each text setter parses its input with the
 * current culture and keeps the parsed number in a nullable field. It copies that number into
 * Settings only when the number is in range, so Settings keeps the last valid value while the
 * field shows what was typed. Every text setter, and both Use... flags, end by calling Invalidate,
 * which refreshes validity and the Ok and Save commands whose CanExecute reads IsValid. Load and
 * Default rebuild all fields through FillFromSettings and then Refresh; Ok and Cancel finish
 * through the Completed event.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    /// <summary>
    /// Implements the IDialog members (header, footer, Completed) and exposes the edited Settings.
    /// The indexer supplies a per-field error message for each of the six text properties.
    /// </summary>
    public class FuelAlgorithmSettingsViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Used only to build the suggested file name in Save.
        /// </summary>
        readonly string _unitName;

        #region Constructors

	    public FuelAlgorithmSettingsViewModel(IxvoZoSettings settings, string unitName)
        {
            _unitName = unitName;

            // Default, Cancel and Load can always run; Ok and Save are enabled only while IsValid
            // is true. Invalidate raises their CanExecuteChanged so the lambdas are evaluated
            // again after each edit.
            DefaultCommand = new DelegateCommand(Default);
            OkCommand = new DelegateCommand(Ok, () => IsValid);
            CancelCommand = new DelegateCommand(Cancel);
            SaveSettingsCommand = new DelegateCommand(Save, () => IsValid);
            LoadSettingsCommand = new DelegateCommand(Load);

            // The footer carries only Ok and Cancel; Default, Save and Load are reached through
            // their own command properties.
            DialogButton[] buttons =
            {
                DialogButton.CreateOkButton(OkCommand, true),
                DialogButton.CreateCancelButton(CancelCommand, true),
            };
            FooterSettings = new DialogFooterSettings(buttons);
            HeaderSettings = new DialogHeaderSettings(Resources.SensorFuelLevel_AlgorithmSettingsTitle);

            // Edits go to the object returned by Clone, and Load later swaps in a freshly
            // deserialized instance, so the edited result is read from Settings.
            Settings = settings.Clone();
            // Must follow the command creation above. FillFromSettings assigns through the text
            // setters, which call Invalidate and so touch OkCommand and SaveSettingsCommand;
            // running it earlier would dereference null commands. It also leaves IsChanged set to
            // true.
            FillFromSettings();
        }

        #endregion

        public DelegateCommand DefaultCommand { get; set; }
        public DelegateCommand OkCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
		public DelegateCommand SaveSettingsCommand { get; private set; }
		public DelegateCommand LoadSettingsCommand { get; private set; }

        /// <summary>
        /// Mutated in place by the setters and by Default, and replaced as a whole by Load.
        /// </summary>
        public IxvoZoSettings Settings { get; private set; }

        /// <summary>
        /// Raw text as typed, kept even when it is not a number so the field does not lose the
        /// user's input.
        /// </summary>
        private string _correctionIntervalDurationMinutesText;
        /// <summary>
        /// Parsed value, or null when the text did not parse; an out-of-range number is stored here
        /// but not copied into Settings.
        /// </summary>
        private double? _correctionIntervalDurationMinutes;
        public string CorrectionIntervalDurationMinutesText
        {
            get { return _correctionIntervalDurationMinutesText; }
            set
            {
                _correctionIntervalDurationMinutesText = value;
                double durationMinutes;
                // NumberStyles.Any accepts signs, group separators, exponents and currency symbols
                // of the current culture, so for example "1e1" parses as 10.
                if (Double.TryParse(_correctionIntervalDurationMinutesText, NumberStyles.Any, CultureInfo.CurrentCulture, out durationMinutes))
                {
                    _correctionIntervalDurationMinutes = durationMinutes;

                    // Only an in-range value reaches Settings. Typing 150 stores 150 in the field
                    // above and fails the 0 to 100 check, so Settings.CorrectionIntervalDuration
                    // keeps its previous value and Ok and Save become disabled.
                    if (CorrectionIntervalDurationIsValid)
                    {
                        Settings.CorrectionIntervalDuration = TimeSpan.FromMinutes(durationMinutes);
                    }
                }
                else
                {
                    _correctionIntervalDurationMinutes = null;
                }

                // Set on every assignment, whether the text parsed, was out of range or was empty.
                IsChanged = true;
                RaisePropertyChanged("CorrectionIntervalDurationMinutesText");
                // Must come after the parsed field is updated, because IsValid and the command
                // lambdas read that field.
                Invalidate();
            }
        }
        /// <summary>
        /// Bounds are in minutes and inclusive; both ends are accepted by the check below.
        /// </summary>
        public double CorrectionIntervalDurationMinutesMaxValue { get { return 100; } }
        public double CorrectionIntervalDurationMinutesMinValue { get { return 0; } }
        /// <summary>
        /// Null fails first, so a blank or non-numeric entry is invalid regardless of the bounds.
        /// </summary>
        public bool CorrectionIntervalDurationIsValid
        {
            get
            {
                return _correctionIntervalDurationMinutes != null &&
                    _correctionIntervalDurationMinutes >= CorrectionIntervalDurationMinutesMinValue &&
                    _correctionIntervalDurationMinutes <= CorrectionIntervalDurationMinutesMaxValue;
            }
        }
        /// <summary>
        /// Returns the message for the first failing rule, or null when the value is valid.
        /// </summary>
        public string CorrectionIntervalDurationInvalidText
        {
            get
            {
                // For an empty entry the format receives both bounds, so the message can show the
                // full allowed range.
                if (_correctionIntervalDurationMinutes == null)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsEmpty,
                        CorrectionIntervalDurationMinutesMinValue,
                        CorrectionIntervalDurationMinutesMaxValue);
                }
                // For a value below or above the bounds the format receives only the bound that
                // was crossed; for example, 150 yields the "large" text with 100.
                if (_correctionIntervalDurationMinutes < CorrectionIntervalDurationMinutesMinValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsSmall,
                        CorrectionIntervalDurationMinutesMinValue);
                }
                if (_correctionIntervalDurationMinutes > CorrectionIntervalDurationMinutesMaxValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsLarge,
                        CorrectionIntervalDurationMinutesMaxValue);
                }

                return null;
            }
        }

        /// <summary>
        /// Same text and parsed-value pair as the correction interval, with an inclusive range of 0
        /// to 60 minutes.
        /// </summary>
        private string _minDurationBetweenEventsMinutesText;
        private double? _minDurationBetweenEventsMinutes;
        public string MinDurationBetweenEventsMinutesText
        {
            get { return _minDurationBetweenEventsMinutesText; }
            set
            {
                _minDurationBetweenEventsMinutesText = value;
                double durationMinutes;
                if (Double.TryParse(_minDurationBetweenEventsMinutesText, NumberStyles.Any, CultureInfo.CurrentCulture, out durationMinutes))
                {
                    _minDurationBetweenEventsMinutes = durationMinutes;

                    // An out-of-range value such as 75 stays in the parsed field for the error
                    // message, while Settings.MinDurationBetweenEvents is left unchanged.
                    if (MinDurationBetweenEventsIsValid)
                    {
                        Settings.MinDurationBetweenEvents = TimeSpan.FromMinutes(durationMinutes);
                    }
                }
                else
                {
                    _minDurationBetweenEventsMinutes = null;
                }

                IsChanged = true;
                RaisePropertyChanged("MinDurationBetweenEventsMinutesText");
                Invalidate();
            }
        }
        public double MinDurationBetweenEventsMinutesMinValue { get { return 0; } }
        public double MinDurationBetweenEventsMinutesMaxValue { get { return 60; } }
        public bool MinDurationBetweenEventsIsValid
        {
            get
            {
                return _minDurationBetweenEventsMinutes != null &&
                    _minDurationBetweenEventsMinutes >= MinDurationBetweenEventsMinutesMinValue &&
                    _minDurationBetweenEventsMinutes <= MinDurationBetweenEventsMinutesMaxValue;
            }
        }
        /// <summary>
        /// Mirrors CorrectionIntervalDurationInvalidText: empty gets both bounds, small gets the
        /// minimum and large gets the maximum.
        /// </summary>
        public string MinDurationBetweenEventsInvalidText
        {
            get
            {
                if (_minDurationBetweenEventsMinutes == null)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsEmpty,
                        MinDurationBetweenEventsMinutesMinValue,
                        MinDurationBetweenEventsMinutesMaxValue);
                }
                if (_minDurationBetweenEventsMinutes < MinDurationBetweenEventsMinutesMinValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsSmall,
                        MinDurationBetweenEventsMinutesMinValue);
                }
                if (_minDurationBetweenEventsMinutes > MinDurationBetweenEventsMinutesMaxValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsLarge,
                        MinDurationBetweenEventsMinutesMaxValue);
                }

                return null;
            }
        }

        /// <summary>
        /// Edited in seconds, unlike the two minute-based fields above, while Settings stores a
        /// TimeSpan; the allowed range is 30 to 300 seconds.
        /// </summary>
        private string _minParkingDurationSecondsText;
        private double? _minParkingDurationSeconds;
        public string MinParkingDurationSecondsText
        {
            get { return _minParkingDurationSecondsText; }
            set
            {
                _minParkingDurationSecondsText = value;
                double durationSeconds;
                if (Double.TryParse(_minParkingDurationSecondsText, NumberStyles.Any, CultureInfo.CurrentCulture, out durationSeconds))
                {
                    _minParkingDurationSeconds = durationSeconds;

                    if (MinParkingDurationIsValid)
                    {
                        // The typed seconds are converted directly, so 45.5 becomes a 45.5-second
                        // TimeSpan.
                        Settings.MinParkingDuration = TimeSpan.FromSeconds(durationSeconds);
                    }
                }
                else
                {
                    _minParkingDurationSeconds = null;
                }

                IsChanged = true;
                RaisePropertyChanged("MinParkingDurationSecondsText");
                Invalidate();
            }
        }
        public double MinParkingDurationSecondsMaxValue { get { return 300; } }
        /// <summary>
        /// Unlike the other fields, the minimum here is not zero, so 0 or any value below 30 is
        /// rejected with the "small" message.
        /// </summary>
        public double MinParkingDurationSecondsMinValue { get { return 30; } }
        public bool MinParkingDurationIsValid
        {
            get
            {
                return _minParkingDurationSeconds != null &&
                    _minParkingDurationSeconds >= MinParkingDurationSecondsMinValue &&
                    _minParkingDurationSeconds <= MinParkingDurationSecondsMaxValue;
            }
        }
        public string MinParkingDurationInvalidText
        {
            get
            {
                // A blank parking field reports the 30 to 300 range through the empty message.
                if (_minParkingDurationSeconds == null)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinParkingDurationIsEmpty,
                        MinParkingDurationSecondsMinValue,
                        MinParkingDurationSecondsMaxValue);
                }
                if (_minParkingDurationSeconds < MinParkingDurationSecondsMinValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinParkingDurationIsSmall,
                        MinParkingDurationSecondsMinValue);
                }
                if (_minParkingDurationSeconds > MinParkingDurationSecondsMaxValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinParkingDurationIsLarge,
                        MinParkingDurationSecondsMaxValue);
                }

                return null;
            }
        }

        /// <summary>
        /// Percentage of tank volume, 0 to 100 inclusive, stored in Settings as a plain double
        /// rather than as a TimeSpan.
        /// </summary>
        private string _minDefuelingVolumePercentsOfTankVolumeText;
        private double? _minDefuelingVolumePercentsOfTankVolume;
        public string MinDefuelingVolumePercentsOfTankVolumeText
        {
            get { return _minDefuelingVolumePercentsOfTankVolumeText; }
            set
            {
                _minDefuelingVolumePercentsOfTankVolumeText = value;
                double minDefuelingVolumePercentsOfTankVolume;
                if (Double.TryParse(_minDefuelingVolumePercentsOfTankVolumeText, NumberStyles.Any, CultureInfo.CurrentCulture, out minDefuelingVolumePercentsOfTankVolume))
                {
                    _minDefuelingVolumePercentsOfTankVolume = minDefuelingVolumePercentsOfTankVolume;

                    if (MinDefuelingVolumeIsValid)
                    {
                        // Reads back the nullable field rather than the local variable; the two
                        // hold the same number at this point.
                        Settings.MinDefuelingVolumePercentsOfTankVolume = _minDefuelingVolumePercentsOfTankVolume.Value;
                    }
                }
                else
                {
                    _minDefuelingVolumePercentsOfTankVolume = null;
                }

                IsChanged = true;
                RaisePropertyChanged("MinDefuelingVolumePercentsOfTankVolumeText");
                Invalidate();
            }
        }
        public double MinDefuelingVolumePercentsOfTankVolumeMaxValue { get { return 100; } }
        public double MinDefuelingVolumePercentsOfTankVolumeMinValue { get { return 0; } }
        public bool MinDefuelingVolumeIsValid
        {
            get
            {
                return _minDefuelingVolumePercentsOfTankVolume != null &&
                    _minDefuelingVolumePercentsOfTankVolume >= MinDefuelingVolumePercentsOfTankVolumeMinValue &&
                    _minDefuelingVolumePercentsOfTankVolume <= MinDefuelingVolumePercentsOfTankVolumeMaxValue;
            }
        }
        public string MinDefuelingVolumeInvalidText
        {
            get
            {
                // Same message rules as the other ranged fields, with 0 and 100 as the bounds.
                if (_minDefuelingVolumePercentsOfTankVolume == null)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsEmpty,
                        MinDefuelingVolumePercentsOfTankVolumeMinValue,
                        MinDefuelingVolumePercentsOfTankVolumeMaxValue);
                }
                if (_minDefuelingVolumePercentsOfTankVolume < MinDefuelingVolumePercentsOfTankVolumeMinValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsSmall,
                        MinDefuelingVolumePercentsOfTankVolumeMinValue);
                }
                if (_minDefuelingVolumePercentsOfTankVolume > MinDefuelingVolumePercentsOfTankVolumeMaxValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsLarge,
                        MinDefuelingVolumePercentsOfTankVolumeMaxValue);
                }

                return null;
            }
        }

        /// <summary>
        /// Same rules as the defueling percentage, applied to the fueling threshold.
        /// </summary>
        private string _minFuelingVolumePercentsOfTankVolumeText;
        private double? _minFuelingVolumePercentsOfTankVolume;
        public string MinFuelingVolumePercentsOfTankVolumeText
        {
            get { return _minFuelingVolumePercentsOfTankVolumeText; }
            set
            {
                _minFuelingVolumePercentsOfTankVolumeText = value;
                double minFuelingVolumePercentsOfTankVolume;
                if (Double.TryParse(_minFuelingVolumePercentsOfTankVolumeText, NumberStyles.Any, CultureInfo.CurrentCulture, out minFuelingVolumePercentsOfTankVolume))
                {
                    _minFuelingVolumePercentsOfTankVolume = minFuelingVolumePercentsOfTankVolume;

                    if (MinFuelingVolumeIsValid)
                    {
                        // Written only after MinFuelingVolumeIsValid has confirmed the 0 to 100
                        // range.
                        Settings.MinFuelingVolumePercentsOfTankVolume = _minFuelingVolumePercentsOfTankVolume.Value;
                    }
                }
                else
                {
                    _minFuelingVolumePercentsOfTankVolume = null;
                }

                IsChanged = true;
                RaisePropertyChanged("MinFuelingVolumePercentsOfTankVolumeText");
                Invalidate();
            }
        }
        public double MinFuelingVolumePercentsOfTankVolumeMaxValue { get { return 100; } }
        public double MinFuelingVolumePercentsOfTankVolumeMinValue { get { return 0; } }
        public bool MinFuelingVolumeIsValid
        {
            get
            {
                return _minFuelingVolumePercentsOfTankVolume != null &&
                    _minFuelingVolumePercentsOfTankVolume >= MinFuelingVolumePercentsOfTankVolumeMinValue &&
                    _minFuelingVolumePercentsOfTankVolume <= MinFuelingVolumePercentsOfTankVolumeMaxValue;
            }
        }
        public string MinFuelingVolumeInvalidText
        {
            get
            {
                if (_minFuelingVolumePercentsOfTankVolume == null)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty,
                        MinFuelingVolumePercentsOfTankVolumeMinValue,
                        MinFuelingVolumePercentsOfTankVolumeMaxValue);
                }
                if (_minFuelingVolumePercentsOfTankVolume < MinFuelingVolumePercentsOfTankVolumeMinValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall,
                        MinFuelingVolumePercentsOfTankVolumeMinValue);
                }
                if (_minFuelingVolumePercentsOfTankVolume > MinFuelingVolumePercentsOfTankVolumeMaxValue)
                {
                    return string.Format(Resources.FuelAlgorithmSettingsViewModel_InvalidFormat,
                        Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge,
                        MinFuelingVolumePercentsOfTankVolumeMaxValue);
                }

                return null;
            }
        }

        /// <summary>
        /// The three plain flags write straight into Settings and raise only their own
        /// notification. They set neither IsChanged nor call Invalidate, because IsValid does not
        /// read them.
        /// </summary>
        private bool _ignoreDefuelingAtMove;
        public bool IgnoreDefuelingAtMove
        {
            get { return _ignoreDefuelingAtMove; }
            set
            {
                _ignoreDefuelingAtMove = value;
                Settings.IgnoreDefuelingAtMove = value;
                RaisePropertyChanged("IgnoreDefuelingAtMove");
            }
        }

        private bool _ignoreFuelingAtMove;
        public bool IgnoreFuelingAtMove
        {
            get { return _ignoreFuelingAtMove; }
            set
            {
                _ignoreFuelingAtMove = value;
                Settings.IgnoreFuelingAtMove = value;
                RaisePropertyChanged("IgnoreFuelingAtMove");
            }
        }

        private bool _countFuelInBreaks;
        public bool CountFuelInBreaks
        {
            get { return _countFuelInBreaks; }
            set
            {
                _countFuelInBreaks = value;
                Settings.CountFuelInBreaks = value;
                RaisePropertyChanged("CountFuelInBreaks");
            }
        }

        /// <summary>
        /// Optional rate threshold; whether an empty field is accepted depends on
        /// UseMinDefuelingVolumeLPerHour.
        /// </summary>
        private string _minDefuelingVolumeLPerHourText;
        private double? _minDefuelingVolumeLPerHour;
        public string MinDefuelingVolumeLPerHourText
        {
            get
            {
                return _minDefuelingVolumeLPerHourText;
            }
            set
            {
                _minDefuelingVolumeLPerHourText = value;
                double minDefuelingVolumeLPerHour;
                if (Double.TryParse(_minDefuelingVolumeLPerHourText, NumberStyles.Any, CultureInfo.CurrentCulture, out minDefuelingVolumeLPerHour))
                {
                    _minDefuelingVolumeLPerHour = minDefuelingVolumeLPerHour;

                    // Settings is written only when the rate is present and positive; a value of 0
                    // or -5 stays only in the parsed field.
                    if (MinDefuelingVolumeLPerHourIsValid)
                    {
                        Settings.MinDefuelingVolumeLPerHour = _minDefuelingVolumeLPerHour.Value;
                    }
                }
                else
                {
                    // An empty or unparsable entry nulls only this field;
                    // Settings.MinDefuelingVolumeLPerHour keeps whatever value it had before.
                    _minDefuelingVolumeLPerHour = null;
                }

                IsChanged = true;
                RaisePropertyChanged("MinDefuelingVolumeLPerHourText");
                Invalidate();
            }
        }

        /// <summary>
        /// Unlike the ranged fields, there is no upper bound and the check depends on a flag.
        /// </summary>
        public bool MinDefuelingVolumeLPerHourIsValid
        {
            get
            {
                // A missing value is valid only while the rate rule is switched off.
                if(_minDefuelingVolumeLPerHour == null) return !UseMinDefuelingVolumeLPerHour;
                // A present value must be strictly positive whatever the flag is, so "0" is
                // invalid even with the rule off.
                return _minDefuelingVolumeLPerHour > 0;
            }
        }
        public string MinDefuelingVolumeLPerHourInvalidText
        {
            get
            {
                if (_minDefuelingVolumeLPerHour == null)
                {
                    // Gives the "empty" message only while the rule is on; with it off, a blank
                    // field has no error.
                    return UseMinDefuelingVolumeLPerHour ? Resources.FuelAlgorithmSettingsViewModel_MinDefuelingVolumeLPerHourInvalidText_Empty : null;
                }
                // Zero and negative numbers share one message, which is used regardless of the
                // flag.
                if (_minDefuelingVolumeLPerHour.Value <= 0)
                {
                    return Resources.FuelAlgorithmSettingsViewModel_MinDefuelingRateLPerHour;
                }

                return null;
            }
        }

        private bool _useMinDefuelingVolumeLPerHour;
        /// <summary>
        /// The validity of the rate text depends on this flag, so the setter calls Invalidate to
        /// re-check it and to refresh Ok and Save.
        /// </summary>
        public bool UseMinDefuelingVolumeLPerHour
        {
            get { return _useMinDefuelingVolumeLPerHour; }
            set
            {
                _useMinDefuelingVolumeLPerHour = value;
                Settings.UseMinDefuelingVolumeLPerHour = value;
                RaisePropertyChanged("UseMinDefuelingVolumeLPerHour");
                RaisePropertyChanged("DontUseMinDefuelingVolumeLPerHour");
                Invalidate();
            }
        }

        /// <summary>
        /// Inverse view of UseSpecialRulesWhenMotorOff. The setter goes through that property, so
        /// the write to Settings, the notifications for both names and Invalidate each run once.
        /// </summary>
        public bool DontUseSpecialRulesWhenMotorOff
        {
            get { return !UseSpecialRulesWhenMotorOff; }
            set { UseSpecialRulesWhenMotorOff = !value; }
        }

        /// <summary>
        /// Backing value for the flag; Settings receives the same value in the setter below.
        /// </summary>
        private bool _useSpecialRulesWhenMotorOff;
        public bool UseSpecialRulesWhenMotorOff
        {
            get { return _useSpecialRulesWhenMotorOff; }
            set
            {
                _useSpecialRulesWhenMotorOff = value;
                Settings.UseSpecialRulesWhenMotorOff = value;
                RaisePropertyChanged("UseSpecialRulesWhenMotorOff");
                RaisePropertyChanged("DontUseSpecialRulesWhenMotorOff");
                RaisePropertyChanged("DontUseMinDefuelingVolumeLPerHour");
                Invalidate();
            }
        }

        #region Helpers

        #region Load / Save

        /// <summary>
        /// Lets the user pick an XML file. If the file yields at least one known setting, Settings
        /// is replaced with the loaded object and every field is rebuilt.
        /// </summary>
        void Load()
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = XmlFileHelper.XmlFilesFilter,
                DefaultExt = XmlFileHelper.XmlDefaultExt,
            };
            // ShowDialog returns a nullable bool, so both false and null (cancelled or closed)
            // leave everything unchanged.
            if (dialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return;
            }

            try
            {
                FileInfo fileInfo = new FileInfo(dialog.FileName);
                // Files larger than 1,048,576 bytes are rejected before any parsing, with the same
                // message as a malformed file.
                if (fileInfo.Length > 1024 * 1024) // 1 Mb
                {
                    DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsLoadError);
                    return;
                }

                IxvoZoSettings settingsToLoad;
                // DTD processing is prohibited and external resolution is disabled, so a document
                // with a DOCTYPE throws XmlException, which is caught below.
                using (XmlReader reader = XmlReader.Create(dialog.FileName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    settingsToLoad = DeserializeSettings(XDocument.Load(reader));
                }
                // Null means the root was missing or contained none of the recognized elements.
                if (settingsToLoad == null)
                {
                    DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsLoadError);
                    return;
                }

                // Settings is replaced, not merged: settings absent from the file take whatever a
                // new IxvoZoSettings holds, not the values edited so far. FillFromSettings then
                // pushes every value through the setters, and Refresh re-raises all notifications.
                Settings = settingsToLoad;
                FillFromSettings();
                Refresh();
            }
            catch (SerializationException)
            {
                // DeserializeSettings throws this for any failure while reading values; exceptions
                // of other types from this block are not handled here.
                DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsLoadError);
            }
            catch (XmlException)
            {
                DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsLoadError);
            }
            catch (IOException)
            {
                // Covers I/O failures, including a file that disappears between selection and
                // reading.
                DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsLoadError);
            }
        }
        /// <summary>
        /// Десериализует настройки.
        /// </summary>
        /// <param name="document">Документ с настройками.</param>
        /// <returns>Настройки собственного метода алгоритма определения уровня топлива.</returns>
        static IxvoZoSettings DeserializeSettings(XDocument document)
        {
            // A null document or one without a root element yields null, which Load reports as a
            // load error.
            if (document == null ||
                document.Root == null)
            {
                return null;
            }

            // Starts from a new instance, so settings missing from the file keep the constructor's
            // values. The root element's name is never checked; only its direct children are
            // looked up by name.
            var ixvoZoSettings = new IxvoZoSettings();
            // Records whether any recognized element was present, so a file with none of them
            // returns null instead of an all-default object.
            bool changed = false;
            try
            {
                XElement minParkingDurationElement = document.Root.Element("MinParkingDuration");
                if (minParkingDurationElement != null)
                {
                    // The file stores the parking duration in minutes although the dialog edits
                    // seconds. SerializeSettings writes TotalMinutes, so 90 seconds is saved as
                    // 1.5 and read back as 1.5 minutes, which is 90 seconds again.
                    ixvoZoSettings.MinParkingDuration = TimeSpan.FromMinutes(ConvertHelper.ParseToDouble(minParkingDurationElement.Value));
                    changed = true;
                }

                XElement durationBetweenEventsElement = document.Root.Element("MinDurationBetweenEvents");
                if (durationBetweenEventsElement != null)
                {
                    // Element lookups are independent, so the order of elements in the file does
                    // not matter.
                    ixvoZoSettings.MinDurationBetweenEvents = TimeSpan.FromMinutes(ConvertHelper.ParseToDouble(durationBetweenEventsElement.Value));
                    changed = true;
                }

                XElement oldCorrectionIntervalDurationElement = document.Root.Element("CorrectionIntervalDuration");
                if (oldCorrectionIntervalDurationElement != null)
                {
                    ixvoZoSettings.CorrectionIntervalDuration = TimeSpan.FromMinutes(ConvertHelper.ParseToDouble(oldCorrectionIntervalDurationElement.Value));
                    changed = true;
                }

                XElement minDefuelingVolumePercentsOfTankVolumeElement = document.Root.Element("MinDefuelingVolumePercentsOfTankVolume");
                if (minDefuelingVolumePercentsOfTankVolumeElement != null)
                {
                    ixvoZoSettings.MinDefuelingVolumePercentsOfTankVolume = ConvertHelper.ParseToDouble(minDefuelingVolumePercentsOfTankVolumeElement.Value);
                    changed = true;
                }

                XElement minFuelingVolumePercentsOfTankVolumeElement = document.Root.Element("MinFuelingVolumePercentsOfTankVolume");
                if (minFuelingVolumePercentsOfTankVolumeElement != null)
                {
                    ixvoZoSettings.MinFuelingVolumePercentsOfTankVolume = ConvertHelper.ParseToDouble(minFuelingVolumePercentsOfTankVolumeElement.Value);
                    changed = true;
                }

                XElement ignoreDefuelingAtMoveElement = document.Root.Element("IgnoreDefuelingAtMove");
                if (ignoreDefuelingAtMoveElement != null)
                {
                    bool ignoreDefuelingAtMove;
                    // An unparsable boolean keeps the default but still counts as a recognized
                    // element, so a file holding only
                    // <IgnoreDefuelingAtMove>x</IgnoreDefuelingAtMove> returns settings rather
                    // than null. Boolean.TryParse ignores case, so the lowercase true and false
                    // written by SerializeSettings are accepted.
                    if (Boolean.TryParse(ignoreDefuelingAtMoveElement.Value, out ignoreDefuelingAtMove))
                    {
                        ixvoZoSettings.IgnoreDefuelingAtMove = ignoreDefuelingAtMove;
                    }
                    changed = true;
                }

                XElement countFuelInBreaksElement = document.Root.Element("CountFuelInBreaks");
                if(countFuelInBreaksElement != null)
                {
                    bool countFuelInBreaks;
                    if (Boolean.TryParse(countFuelInBreaksElement.Value, out countFuelInBreaks))
                    {
                        ixvoZoSettings.CountFuelInBreaks = countFuelInBreaks;
                    }
                    changed = true;
                }

                XElement ignoreFuelingAtMoveElement = document.Root.Element("IgnoreFuelingAtMove");
                if (ignoreFuelingAtMoveElement != null)
                {
                    bool ignoreFuelingAtMove;
                    if (Boolean.TryParse(ignoreFuelingAtMoveElement.Value, out ignoreFuelingAtMove))
                    {
                        ixvoZoSettings.IgnoreFuelingAtMove = ignoreFuelingAtMove;
                    }
                    changed = true;
                }

                XElement useMinDefuelingVolumeLPerHourElement = document.Root.Element("UseMinDefuelingVolumeLPerHour");
                if (useMinDefuelingVolumeLPerHourElement != null)
                {
                    bool useMinDefuelingVolumeLPerHour;
                    if (Boolean.TryParse(useMinDefuelingVolumeLPerHourElement.Value, out useMinDefuelingVolumeLPerHour))
                    {
                        ixvoZoSettings.UseMinDefuelingVolumeLPerHour = useMinDefuelingVolumeLPerHour;
                    }
                    changed = true;
                }

                XElement useSpecialRulesWhenMotorOffElement = document.Root.Element("UseSpecialRulesWhenMotorOff");
                if (useSpecialRulesWhenMotorOffElement != null)
                {
                    bool useSpecialRulesWhenMotorOff;
                    if (Boolean.TryParse(useSpecialRulesWhenMotorOffElement.Value, out useSpecialRulesWhenMotorOff))
                    {
                        ixvoZoSettings.UseSpecialRulesWhenMotorOff = useSpecialRulesWhenMotorOff;
                    }
                    changed = true;
                }

                XElement minDefuelingVolumeLPerHourElement = document.Root.Element("MinDefuelingVolumeLPerHour");
                if (minDefuelingVolumeLPerHourElement != null)
                {
                    // Read only when present; SerializeSettings omits this element when the rate
                    // is null, so such a file leaves the new instance's value.
                    ixvoZoSettings.MinDefuelingVolumeLPerHour = ConvertHelper.ParseToDouble(minDefuelingVolumeLPerHourElement.Value);
                    changed = true;
                }

                // Element values that fail to parse as numbers never reach this line, because the
                // exception is handled by the catch below.
                return changed ? ixvoZoSettings : null;
            }
            catch
            {
                // Any failure above, such as an exception from ConvertHelper.ParseToDouble or an
                // OverflowException from TimeSpan.FromMinutes, is rethrown as a plain
                // SerializationException, so Load shows its single error message.
                throw new SerializationException();
            }
        }
        /// <summary>
        /// Writes the current Settings to an XML file chosen by the user, suggesting a file name
        /// built from the unit name.
        /// </summary>
        void Save()
        {
            // base.IsValid binds to ViewModelBase's implementation, while the IsValid override
            // further down is what gates SaveSettingsCommand.
            if (!base.IsValid)
            {
                return;
            }

            SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = XmlFileHelper.XmlFilesFilter,
                DefaultExt = XmlFileHelper.XmlDefaultExt,
                FileName = string.Format(Resources.FuelLevelAlgorithm_SettingsDefaultFileName, _unitName),
            };
            // A cancelled dialog writes nothing and shows no message.
            if (dialog.ShowDialog(Application.Current.MainWindow) != true)
            {
                return;
            }

            try
            {
                // SerializeSettings returns null only when Settings is null.
                XDocument document = SerializeSettings(Settings);
		        if (document == null)
		        {
                    DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsSaveError);
			        return;
		        }

                // XDocument.Save creates the file or overwrites an existing one at the chosen
                // path.
                document.Save(dialog.FileName);
            }
            catch(Exception)
            {
                // Every exception from building or writing the document is reported with the same
                // save error.
                DialogHelper.ShowAlertMessage(Resources.FuelLevelAlgorithm_SettingsSaveError);
            }
        }
        /// <summary>
        /// Сериализует настройки.
        /// </summary>
        /// <param name="settings">Настройки собственного метода алгоритма опредления уровня топлива.</param>
        /// <returns>Документ с настройками.</returns>
        XDocument SerializeSettings(IxvoZoSettings settings)
        {
            if (settings == null)
            {
                return null;
            }

            // Durations are written as TotalMinutes, including MinParkingDuration, which the
            // dialog shows in seconds. XElement formats doubles and booleans in invariant form,
            // for example 1.5 and true.
            var rootElement = new XElement("IxvoZoSettings",
					new XElement("MinDurationBetweenEvents", settings.MinDurationBetweenEvents.TotalMinutes),
					new XElement("CorrectionIntervalDuration", settings.CorrectionIntervalDuration.TotalMinutes),
					new XElement("MinParkingDuration", settings.MinParkingDuration.TotalMinutes),
					new XElement("MinDefuelingVolumePercentsOfTankVolume", settings.MinDefuelingVolumePercentsOfTankVolume),
                    new XElement("MinFuelingVolumePercentsOfTankVolume", settings.MinFuelingVolumePercentsOfTankVolume),
                    new XElement("IgnoreDefuelingAtMove", settings.IgnoreDefuelingAtMove),
                    new XElement("IgnoreFuelingAtMove", settings.IgnoreFuelingAtMove),
                    new XElement("CountFuelInBreaks", settings.CountFuelInBreaks),
                    new XElement("UseMinDefuelingVolumeLPerHour", settings.UseMinDefuelingVolumeLPerHour),
                    new XElement("UseSpecialRulesWhenMotorOff", settings.UseSpecialRulesWhenMotorOff));
            // For the nullable rate, the element is left out when there is no value, and
            // DeserializeSettings treats a missing element as "keep the new instance's value".
            if(settings.MinDefuelingVolumeLPerHour != null)
            {
                rootElement.Add(new XElement("MinDefuelingVolumeLPerHour", settings.MinDefuelingVolumeLPerHour.Value));
            }

            return new XDocument(rootElement);
        }

        #endregion

        #region Default

        /// <summary>
        /// Resets the current Settings object in place and reloads all fields; unlike Load, the
        /// object itself is kept.
        /// </summary>
        public void Default()
        {
            Settings.SetDefaults();
            RaisePropertyChanged("DefaultButton");

            // FillFromSettings must run after SetDefaults so the text fields and flags reflect the
            // reset values and their setters re-validate them.
            FillFromSettings();
            Refresh();
        }

        #endregion
        #region Ok

        public void Ok()
        {
            // The handler is copied to a local so the null check and the call use the same
            // delegate; true signals acceptance.
            EventHandler<DialogResultEventArgs> handler = Completed;
            if (handler != null) handler(this, new DialogResultEventArgs(true));
        }

        #endregion

        #region Cancel

        public void Cancel()
        {
            EventHandler<DialogResultEventArgs> handler = Completed;
            // Cancel passes null rather than false as the dialog result.
            if (handler != null) handler(this, new DialogResultEventArgs(null));
        }

        #endregion

        #endregion

        public bool LoadSaveOptionIsAvailable { get { return true; } }

        #region IDialog

        /// <summary>
        /// Raised only by Ok (result true) and Cancel (result null).
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        #region HeaderSettings

        /// <summary>
        /// Set once in the constructor with the localized dialog title.
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get; private set; }

        #endregion

        #region FooterSettings

        /// <summary>
        /// Set once in the constructor with the Ok and Cancel buttons.
        /// </summary>
        public DialogFooterSettings FooterSettings { get; private set; }

        #endregion

        #endregion

        /// <summary>
        /// Обновляет состояние элементов.
        /// </summary>
        void Refresh()
        {
            // Marks the model as changed and re-raises every bound property, then validity.
            // Command enablement was already refreshed by the Invalidate calls inside
            // FillFromSettings, which callers run just before this.
            IsChanged = true;
            RaisePropertyChanged("CorrectionIntervalDurationMinutesText");
            RaisePropertyChanged("MinDurationBetweenEventsMinutesText");
            RaisePropertyChanged("MinParkingDurationSecondsText");
            RaisePropertyChanged("MinDefuelingVolumePercentsOfTankVolumeText");
            RaisePropertyChanged("MinFuelingVolumePercentsOfTankVolumeText");
            RaisePropertyChanged("IgnoreDefuelingAtMove");
            RaisePropertyChanged("IgnoreFuelingAtMove");
            RaisePropertyChanged("CountFuelInBreaks");
            RaisePropertyChanged("MinDefuelingVolumeLPerHourText");
            RaisePropertyChanged("UseMinDefuelingVolumeLPerHour");
            RaisePropertyChanged("UseSpecialRulesWhenMotorOff");

            // Raised last, so validity is published after all field notifications.
            RaiseIsValidChanged();
        }

        /// <summary>
        /// Заполняет данные из настроек.
        /// </summary>
        void FillFromSettings()
        {
            // Every assignment goes through the public setter, so each value is reparsed,
            // range-checked and written back to Settings, and IsChanged ends up true. Parking is
            // shown in seconds; the other durations are shown in minutes.
            CorrectionIntervalDurationMinutesText = Settings.CorrectionIntervalDuration.TotalMinutes.ToString(CultureInfo.CurrentCulture);
            MinDurationBetweenEventsMinutesText = Settings.MinDurationBetweenEvents.TotalMinutes.ToString(CultureInfo.CurrentCulture);
            MinParkingDurationSecondsText = Settings.MinParkingDuration.TotalSeconds.ToString(CultureInfo.CurrentCulture);
            MinDefuelingVolumePercentsOfTankVolumeText = Settings.MinDefuelingVolumePercentsOfTankVolume.ToString(CultureInfo.CurrentCulture);
            MinFuelingVolumePercentsOfTankVolumeText = Settings.MinFuelingVolumePercentsOfTankVolume.ToString(CultureInfo.CurrentCulture);
            IgnoreDefuelingAtMove = Settings.IgnoreDefuelingAtMove;
            IgnoreFuelingAtMove = Settings.IgnoreFuelingAtMove;
            CountFuelInBreaks = Settings.CountFuelInBreaks;
            // Nullable ToString gives an empty string when there is no rate, which fails to parse
            // and stores null. This runs before UseMinDefuelingVolumeLPerHour is assigned, but
            // that setter's Invalidate re-checks the rate's validity against the new flag.
            MinDefuelingVolumeLPerHourText = Settings.MinDefuelingVolumeLPerHour.ToString();
            UseMinDefuelingVolumeLPerHour = Settings.UseMinDefuelingVolumeLPerHour;
            // Assigned last; its setter also calls Invalidate, so the final validity reflects
            // every field loaded above.
            UseSpecialRulesWhenMotorOff = Settings.UseSpecialRulesWhenMotorOff;
        }

        public override bool IsValid
        {
            get
            {
                // All six numeric checks must pass. The plain flags never affect validity, and
                // only the rate check depends on a flag. Ok and Save read this result through
                // their CanExecute delegates.
                return MinDurationBetweenEventsIsValid &&
                    CorrectionIntervalDurationIsValid &&
                    MinParkingDurationIsValid &&
                    MinDefuelingVolumeIsValid &&
                    MinFuelingVolumeIsValid &&
                    MinDefuelingVolumeLPerHourIsValid;
            }
        }

        void Invalidate()
        {
            // Raising CanExecuteChanged makes the bound commands call their IsValid lambdas again;
            // without it, Ok and Save would keep their old enabled state after an edit.
            RaiseIsValidChanged();
            OkCommand.RaiseCanExecuteChanged();
            SaveSettingsCommand.RaiseCanExecuteChanged();
        }

        #region IDataErrorInfo

        public override string this[string propertyName]
        {
            get
            {
                // Returns error text for a bound property only when that field fails its own
                // check. Each branch matches a single name, so at most one applies.
                if (propertyName == "CorrectionIntervalDurationMinutesText" && !CorrectionIntervalDurationIsValid)
                {
                    return CorrectionIntervalDurationInvalidText;
                }
                if (propertyName == "MinDurationBetweenEventsMinutesText" && !MinDurationBetweenEventsIsValid)
                {
                    return MinDurationBetweenEventsInvalidText;
                }
                if (propertyName == "MinParkingDurationSecondsText" && !MinParkingDurationIsValid)
                {
                    return MinParkingDurationInvalidText;
                }
                if (propertyName == "MinDefuelingVolumePercentsOfTankVolumeText" && !MinDefuelingVolumeIsValid)
                {
                    return MinDefuelingVolumeInvalidText;
                }
                if (propertyName == "MinFuelingVolumePercentsOfTankVolumeText" && !MinFuelingVolumeIsValid)
                {
                    return MinFuelingVolumeInvalidText;
                }
                if(propertyName == "MinDefuelingVolumeLPerHourText" && !MinDefuelingVolumeLPerHourIsValid)
                {
                    // With the rule off and the field blank, the check passes, so this branch is
                    // not reached and no error is shown.
                    return MinDefuelingVolumeLPerHourInvalidText;
                }

                // Any other property name, including the boolean ones, has no error text.
                return null;
            }
        }

        #endregion
    }
}

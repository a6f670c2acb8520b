/*
 * Holds the editable fueling/defueling parameters behind the settings page: two on/off flags, two
 * minimum-volume thresholds typed as text, and a repeat-ignore period. Each text setter parses its
 * text with the current UI culture into a nullable percentage, and copies it to MinFuelingVolume
 * or MinDefuelingVolume only when it lies in 0–100. It then calls Validate, which sets IsValid and
 * ValidationText from the flags and the parsed values. The indexer gives per-field error text to
 * the view, and the explicit interface events expose the base class's change events through the
 * page interface.
 */
using System;
using System.Globalization;
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.FuelingDefueling
{
    public class CoreNotificationFuelingDefuelingTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        bool _checkFueling;
        /// <summary>
        /// Raw text as typed. It is kept even when it doesn't parse, so the box shows exactly what
        /// the user entered.
        /// </summary>
        string _minFuelingVolumePercentsOfTankVolumeText;
        /// <summary>
        /// Parsed value of the fueling text, null when parsing failed. Unlike MinFuelingVolume, it
        /// may lie outside 0–100.
        /// </summary>
        double? _minFuelingVolumePercentsOfTankVolume;
        bool _checkDefueling;
        string _minDefuelingVolumePercentsOfTankVolumeText;
        double? _minDefuelingVolumePercentsOfTankVolume;
        TimeSpan _repeatedFuelingDefuelingEventIgnorePeriod;

        public bool CheckFueling
        {
            get
            {
                return _checkFueling;
            }

            set
            {
                _checkFueling = value;
                RaisePropertyChanged("CheckFueling");
                // Validate runs after every flag change: turning a check off drops its threshold
                // from validation, and turning both off is an error in itself.
                Validate();
            }
        }

        public string MinFuelingVolumePercentsOfTankVolumeText
        {
            get
            {
                return _minFuelingVolumePercentsOfTankVolumeText;
            }

            set
            {
                _minFuelingVolumePercentsOfTankVolumeText = value;
                // NumberStyles.Any accepts thousands separators, currency symbols, exponents and
                // surrounding whitespace. The UI culture decides whether ',' or '.' is the decimal
                // separator.
                if (double.TryParse(
                        _minFuelingVolumePercentsOfTankVolumeText,
                        NumberStyles.Any,
                        CultureInfo.CurrentUICulture,
                        out var number))
                {
                    _minFuelingVolumePercentsOfTankVolume = number;
                    // An out-of-range number is stored in the nullable field for the error
                    // messages but is not copied. Typing 150 after 3 leaves MinFuelingVolume at 3
                    // while the field holds 150.
                    if (MinFuelingVolumeIsValid && _minFuelingVolumePercentsOfTankVolume != null)
                    {
                        MinFuelingVolume = _minFuelingVolumePercentsOfTankVolume.Value;
                    }
                }
                else
                {
                    // Unparsable text, including an empty box, clears the parsed value and makes
                    // MinFuelingVolumeIsValid false. MinFuelingVolume keeps its previous value.
                    _minFuelingVolumePercentsOfTankVolume = null;
                }

                Validate();
                IsChanged = true;
                RaisePropertyChanged("MinFuelingVolumePercentsOfTankVolumeText");
            }
        }

        /// <summary>
        /// Last accepted threshold, which the editor reads when it builds the condition. Only the
        /// text setter writes it.
        /// </summary>
        public double MinFuelingVolume { get; private set; }

        public double MinFuelingVolumePercentsOfTankVolumeMaxValue => 100;

        public double MinFuelingVolumePercentsOfTankVolumeMinValue => 0;

        public bool MinFuelingVolumeIsValid
        {
            get
            {
                if (!_minFuelingVolumePercentsOfTankVolume.HasValue)
                {
                    return false;
                }

                // Both bounds are inclusive, so 0 and 100 pass and 100.1 fails.
                return _minFuelingVolumePercentsOfTankVolume >= MinFuelingVolumePercentsOfTankVolumeMinValue &&
                       _minFuelingVolumePercentsOfTankVolume <= MinFuelingVolumePercentsOfTankVolumeMaxValue;
            }
        }

        public string MinFuelingVolumeInvalidText
        {
            get
            {
                // The checks run from empty, to too small, to too large. For example, -1 gives the
                // "small" message with (0). A value that passes all three yields null, which
                // matches MinFuelingVolumeIsValid.
                if (!_minFuelingVolumePercentsOfTankVolume.HasValue)
                {
                    return string.Format("{0} ({1} - {2})",
                                         Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty,
                                         MinFuelingVolumePercentsOfTankVolumeMinValue,
                                         MinFuelingVolumePercentsOfTankVolumeMaxValue);
                }

                if (_minFuelingVolumePercentsOfTankVolume < MinFuelingVolumePercentsOfTankVolumeMinValue)
                {
                    return string.Format("{0} ({1})",
                                         Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall,
                                         MinFuelingVolumePercentsOfTankVolumeMinValue);
                }

                if (_minFuelingVolumePercentsOfTankVolume > MinFuelingVolumePercentsOfTankVolumeMaxValue)
                {
                    return string.Format("{0} ({1})",
                                         Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge,
                                         MinFuelingVolumePercentsOfTankVolumeMaxValue);
                }

                return null;
            }
        }

        public bool CheckDefueling
        {
            get
            {
                return _checkDefueling;
            }

            set
            {
                _checkDefueling = value;
                RaisePropertyChanged("CheckDefueling");
                Validate();
            }
        }

        public string MinDefuelingVolumePercentsOfTankVolumeText
        {
            get
            {
                return _minDefuelingVolumePercentsOfTankVolumeText;
            }

            set
            {
                _minDefuelingVolumePercentsOfTankVolumeText = value;
                // Mirrors the fueling setter, except that IsChanged is set here before Validate
                // rather than after it.
                if (double.TryParse(
                        _minDefuelingVolumePercentsOfTankVolumeText,
                        NumberStyles.Any,
                        CultureInfo.CurrentUICulture,
                        out var number))
                {
                    _minDefuelingVolumePercentsOfTankVolume = number;
                    if (MinDefuelingVolumeIsValid && _minDefuelingVolumePercentsOfTankVolume != null)
                    {
                        MinDefuelingVolume = _minDefuelingVolumePercentsOfTankVolume.Value;
                    }
                }
                else
                {
                    _minDefuelingVolumePercentsOfTankVolume = null;
                }

                IsChanged = true;

                Validate();
                RaisePropertyChanged("MinDefuelingVolumePercentsOfTankVolumeText");
            }
        }

        public double MinDefuelingVolume { get; private set; }

        public double MinDefuelingVolumePercentsOfTankVolumeMaxValue => 100;

        public double MinDefuelingVolumePercentsOfTankVolumeMinValue => 0;

        public bool MinDefuelingVolumeIsValid
        {
            get
            {
                if (!_minDefuelingVolumePercentsOfTankVolume.HasValue)
                {
                    return false;
                }

                return _minDefuelingVolumePercentsOfTankVolume >= MinDefuelingVolumePercentsOfTankVolumeMinValue &&
                       _minDefuelingVolumePercentsOfTankVolume <= MinDefuelingVolumePercentsOfTankVolumeMaxValue;
            }
        }

        public string MinDefuelingVolumeInvalidText
        {
            get
            {
                if (!_minDefuelingVolumePercentsOfTankVolume.HasValue)
                {
                    return string.Format("{0} ({1} - {2})",
                                         Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty,
                                         MinDefuelingVolumePercentsOfTankVolumeMinValue,
                                         MinDefuelingVolumePercentsOfTankVolumeMaxValue);
                }

                if (_minDefuelingVolumePercentsOfTankVolume < MinDefuelingVolumePercentsOfTankVolumeMinValue)
                {
                    return string.Format("{0} ({1})",
                                         Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall,
                                         MinDefuelingVolumePercentsOfTankVolumeMinValue);
                }

                if (_minDefuelingVolumePercentsOfTankVolume > MinDefuelingVolumePercentsOfTankVolumeMaxValue)
                {
                    return string.Format("{0} ({1})",
                                         Resources.FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge,
                                         MinDefuelingVolumePercentsOfTankVolumeMaxValue);
                }

                return null;
            }
        }

        public TimeSpan RepeatedFuelingDefuelingEventIgnorePeriod
        {
            get
            {
                return _repeatedFuelingDefuelingEventIgnorePeriod;
            }

            set
            {
                // Unlike the other setters, this one neither validates nor sets IsChanged, and any
                // period is accepted.
                _repeatedFuelingDefuelingEventIgnorePeriod = value;
                RaisePropertyChanged("RepeatedFuelingDefuelingEventIgnorePeriod");
            }
        }

        public CoreNotificationFuelingDefuelingTriggerSettingsViewModel(
            bool checkFueling, double minFuelingVolumePercents,
            bool checkDefueling, double minDefuelingVolumePercents,
            TimeSpan repeatEventIgnorePeriod)
        {
            // Each setter here calls Validate while the remaining fields still hold their initial
            // values, so intermediate results reflect a half-built state. For example, with
            // defueling off and fueling not yet set, "no event type selected" is reported. The
            // final Validate settles IsValid from the complete state.
            CheckDefueling = checkDefueling;
            // The text setter re-parses the formatted string and sets MinDefuelingVolume from it.
            // Because F1 keeps one decimal, 3.14 becomes "3.1", and the threshold stored is 3.1.
            // Setting the text also sets IsChanged to true during construction.
            _minDefuelingVolumePercentsOfTankVolume = minDefuelingVolumePercents;
            // "F1" is formatted and parsed back with the UI culture, so both use the same decimal
            // separator.
            MinDefuelingVolumePercentsOfTankVolumeText = minDefuelingVolumePercents.ToString("F1", CultureInfo.CurrentUICulture);

            CheckFueling = checkFueling;
            _minFuelingVolumePercentsOfTankVolume = minFuelingVolumePercents;
            MinFuelingVolumePercentsOfTankVolumeText = minFuelingVolumePercents.ToString("F1", CultureInfo.CurrentUICulture);

            RepeatedFuelingDefuelingEventIgnorePeriod = repeatEventIgnorePeriod;

            Validate();
        }

        public void Init()
        {
        }

        /// <summary>
        /// Per-property error text for the view's bindings. It reports invalid thresholds even when
        /// the matching check is off, whereas Validate ignores them in that case, so a field can
        /// show an error while the page is valid.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "MinDefuelingVolumePercentsOfTankVolumeText" &&
                    !MinDefuelingVolumeIsValid)
                {
                    return MinDefuelingVolumeInvalidText;
                }

                if (columnName == "MinFuelingVolumePercentsOfTankVolumeText" &&
                    !MinFuelingVolumeIsValid)
                {
                    return MinFuelingVolumeInvalidText;
                }

                return null;
            }
        }

        void Validate()
        {
            // Later checks overwrite validateMessage, so only one message is kept: the defueling
            // error beats the fueling error, and "no event type selected" beats both. For example,
            // fueling on with an empty box and defueling on with 200 yields the defueling "too
            // large" text.
            var isValid = true;
            var validateMessage = string.Empty;

            if (_checkFueling && 
                !MinFuelingVolumeIsValid)
            {
                validateMessage = MinFuelingVolumeInvalidText;
                isValid = false;
            }

            if (_checkDefueling &&
                !MinDefuelingVolumeIsValid)
            {
                validateMessage = MinDefuelingVolumeInvalidText;
                isValid = false;
            }

            if (!_checkDefueling && 
                !_checkFueling)
            {
                validateMessage = Resources.FuelAlgorithmSettingsViewModel_EventTypeNotSelected;
                isValid = false;
            }

            IsValid = isValid;
            ValidationText = validateMessage;
        }

        /// <summary>
        /// These explicit implementations route the page interface to the base class's members of
        /// the same name, so interface subscribers receive the same events the base raises.
        /// </summary>
        string INotificationTriggerViewPage.ValidationText => ValidationText;

        event EventHandler INotificationTriggerViewPage.IsValidChanged
        {
            add
            {
                IsValidChanged += value;
            }

            remove
            {
                IsValidChanged -= value;
            }
        }

        event EventHandler INotificationTriggerViewPage.ValidationTextChanged
        {
            add
            {
                ValidationTextChanged += value;
            }

            remove
            {
                ValidationTextChanged -= value;
            }
        }

        event EventHandler INotificationTriggerViewPage.IsBusyChanged
        {
            add
            {
                IsBusyChanged += value;
            }

            remove
            {
                IsBusyChanged -= value;
            }
        }

        event EventHandler INotificationTriggerViewPage.Changed
        {
            add
            {
                Changed += value;
            }

            remove
            {
                Changed -= value;
            }
        }
    }
}

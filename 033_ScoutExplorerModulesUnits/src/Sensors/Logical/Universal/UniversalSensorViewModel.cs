/*
 * Edits a UniversalSensor taken from a terminal profile through bindable properties. The
 * constructor builds the list of sensors that can define it, selects the one already stored, and
 * loads the name, display texts, inversion and analog thresholds, falling back to defaults. Each
 * setter keeps a local copy for the view and writes the value through to the wrapped sensor. The
 * name, selection and thresholds are written only once they pass their validity check, and change
 * notifications are raised after each set. The chosen defining sensor decides DefiningSensorType,
 * which switches the discrete and analog preference panels and selects the checks that IsValid and
 * the string indexer apply. The two threshold setters validate against each other, so each also
 * pushes the other value once the pair becomes consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Plugins.Core.Client.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Universal;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Explorer.Modules.Units.Properties;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Universal
{
    /// <summary>
    /// Derives from LogicalSensorViewModel and overrides IsValid and the string indexer that
    /// supplies per-property error text.
    /// </summary>
    public sealed class UniversalSensorViewModel : LogicalSensorViewModel
    {
        /// <summary>
        /// Sentinel entry with a null sensor, placed first in the list of defining sensors;
        /// choosing it means no defining sensor is chosen. It is static and shared by all
        /// instances, and the validity checks detect it through HasSameSensor.
        /// </summary>
        private static readonly SensorViewModel EmptySensor = new SensorViewModel(null, true);
        /// <summary>
        /// Wrapped model object; accepted values are written into it as they are set, with no
        /// separate commit step in this class.
        /// </summary>
        private readonly UniversalSensor _universalSensor;

        /// <summary>
        /// Local copies hold whatever the view entered, even invalid or empty values, so the entry
        /// can be shown and validated without being written to the sensor.
        /// </summary>
        private string _individualName;
        private ObservableCollection<SensorViewModel> _availableDefiningSensors;
        private SensorViewModel _selectedDefiningSensor;
        private DefiningSensorType _definingSensorType;
        private bool _isDiscretePreferenceVisible;
        private bool _isAnalogPreferenceVisible;
        private string _activatedDisplayText;
        private string _deactivatedDisplayText;
        private string _inRangeDisplayText;
        private string _outOfRangeDisplayText;
        private double? _analogRangeLowerThreshold;
        private double? _analogRangeUpperThreshold;
        private bool _useInversion;

        public UniversalSensorViewModel(TerminalProfileDto terminalProfile, UniversalSensor universalSensor)
        {
            if (terminalProfile == null)
                throw new ArgumentNullException("terminalProfile");

            if (universalSensor == null)
                throw new ArgumentNullException("universalSensor");

            _universalSensor = universalSensor;

            // Goes through the setter, so a non-blank name is written back to the sensor. A blank
            // stored name stays only in the view model and makes IndividualNameIsValid false.
            IndividualName = universalSensor.IndividualName;

            // The list is ordered as follows: empty entry, speed sensor, logical sensors, discrete
            // sensors, then analog sensors.
            var availableDefiningSensors = new List<SensorViewModel> { EmptySensor };
            availableDefiningSensors.Add(
                new SensorViewModel(terminalProfile.SensorsSettings.SpeedSensor, true));
            // Only logical sensors with a bool or double value are offered, matching the two value
            // types that the SelectedDefiningSensor setter maps to Discrete and Analog. Universal
            // sensors are left out, so one universal sensor can't be chosen to define another.
            availableDefiningSensors.AddRange(
                terminalProfile.SensorsSettings.GetLogicalSensors()
                    .Where(sensor => sensor != null && !(sensor is UniversalSensor) && (sensor is Sensor<bool> || sensor is Sensor<double>))
                    .Select(s => new SensorViewModel(s, true)));
            // Discrete sensors are sorted by Number, e.g. discrete sensors numbered 3, 1, 2 are
            // listed as 1, 2, 3, ahead of all analog ones.
            availableDefiningSensors.AddRange(
                terminalProfile.SensorsSettings.GetDiscreteSensors()
                    .Where(sensor => sensor != null)
                    .OrderBy(sensor => sensor.Number)
                    .Select(s => new SensorViewModel(s, true)));
            availableDefiningSensors.AddRange(
                terminalProfile.SensorsSettings.GetAnalogSensors()
                    .Where(sensor => sensor != null)
                    .OrderBy(sensor => sensor.Number)
                    .Select(s => new SensorViewModel(s, true)));
            AvailableDefiningSensors = new ObservableCollection<SensorViewModel>(availableDefiningSensors);

            // Matches the stored defining sensor by Equals against each entry's Sensor; the
            // sentinel entry has a null Sensor and is skipped by the null check.
            if (universalSensor.DefiningSensor != null)
                SelectedDefiningSensor = AvailableDefiningSensors.FirstOrDefault(item => item != null &&
                                                                                         item.Sensor != null &&
                                                                                         item.Sensor.Equals(universalSensor.DefiningSensor));

            // Falls back to the sentinel when nothing was stored or the stored sensor is not among
            // the offered entries. The setter then sets DefiningSensorType to None and hides both
            // preference panels.
            if (SelectedDefiningSensor == null)
                SelectedDefiningSensor = EmptySensor;

            // ActivatedDisplayText and InRangeDisplayText are loaded from the same stored text,
            // and both setters write that one model field. If nothing was stored, the model first
            // receives the activated default and is then overwritten by the in-range default two
            // lines below. The same holds for the deactivated and out-of-range pair.
            ActivatedDisplayText = universalSensor.ActivatedDisplayText ?? ActivatedDisplayTextDefaultValue;
            DeactivatedDisplayText = universalSensor.DeactivatedDisplayText ?? DeactivatedDisplayTextDefaultValue;

            InRangeDisplayText = universalSensor.ActivatedDisplayText ?? InRangeDisplayTextDefaultValue;
            OutOfRangeDisplayText = universalSensor.DeactivatedDisplayText ?? OutOfRangeDisplayTextDefaultValue;

            // The lower threshold is set first, while the upper field is still null, so its
            // validity check fails and nothing is written. The upper setter then validates the
            // pair and writes both. Example with nothing stored: lower 0 is rejected, then upper
            // 65535 passes (0 <= 65535, within bounds), and it writes 65535 and then 0 to the
            // sensor.
            UseInversion = universalSensor.UseInversion ?? false;
            AnalogRangeLowerThreshold = universalSensor.AnalogRangeLowerThreshold ?? AnalogRangeLowerThresholdDefaultValue;
            AnalogRangeUpperThreshold = universalSensor.AnalogRangeUpperThreshold ?? AnalogRangeUpperThresholdDefaultValue;
        }


        /// <summary>
        /// Gets or sets the individual name for current virtual sensor.
        /// </summary>
        public string IndividualName
        {
            get { return _individualName; }
            set
            {
                _individualName = value;

                // Only a non-blank name reaches the sensor, so clearing the field leaves the last
                // valid name in the model while the view shows the error.
                if (IndividualNameIsValid)
                {
                    _universalSensor.IndividualName = value;
                    IsChanged = true;
                }

                // Notifications are raised even when the value was rejected, so the view can show
                // the error text for the new value.
                RaisePropertyChanged("IndividualName");
                RaiseIsValidChanged();
            }
        }
        /// <summary>
        /// Gets whether current value for property <see cref="IndividualName"/> is valid.
        /// </summary>
        public bool IndividualNameIsValid
        {
            // Names made only of whitespace, such as "  ", count as empty.
            get { return !string.IsNullOrWhiteSpace(_individualName); }
        }
        /// <summary>
        /// Gets invalid text for property <see cref="IndividualName"/>.
        /// </summary>
        public string IndividualNameInvalidText
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_individualName))
                    return Resources.UniversalSensor_IndividualName_NotEmptyValidation;

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the available defining sensors.
        /// </summary>
        public ObservableCollection<SensorViewModel> AvailableDefiningSensors
        {
            get { return _availableDefiningSensors; }
            // Raises no change notification, so a list assigned after a view has bound to this
            // property would not be picked up by that view.
            set { _availableDefiningSensors = value; }
        }
        /// <summary>
        /// Gets or sets the selected defining sensor.
        /// </summary>
        public SensorViewModel SelectedDefiningSensor
        {
            get { return _selectedDefiningSensor; }
            set
            {
                _selectedDefiningSensor = value;

                // Selecting the sentinel or null leaves the sensor's stored DefiningSensor
                // untouched and only resets the type to None.
                if (SelectedDefiningSensorIsValid)
                {
                    _universalSensor.DefiningSensor = _selectedDefiningSensor.Sensor;
                    // The value type of the chosen sensor selects the panel: Sensor<bool> gives
                    // Discrete, Sensor<double> gives Analog, and anything else gives None, which
                    // makes IsValid false.
                    if (_selectedDefiningSensor.Sensor is Sensor<bool>)
                        DefiningSensorType = DefiningSensorType.Discrete;
                    else if (_selectedDefiningSensor.Sensor is Sensor<double>)
                        DefiningSensorType = DefiningSensorType.Analog;
                    else
                        DefiningSensorType = DefiningSensorType.None;

                    IsChanged = true;
                }
                else
                    DefiningSensorType = DefiningSensorType.None;

                RaisePropertyChanged("SelectedDefiningSensor");
            }
        }
        /// <summary>
        /// Gets whether current value for property <see cref="SelectedDefiningSensor"/> is valid.
        /// </summary>
        public bool SelectedDefiningSensorIsValid
        {
            get
            {
                var definingSensor = _selectedDefiningSensor;
                if (definingSensor == null)
                    return false;

                // Comparison with the shared sentinel through HasSameSensor detects the empty
                // entry.
                return !definingSensor.HasSameSensor(EmptySensor);
            }
        }
        /// <summary>
        /// Gets invalid text for property <see cref="SelectedDefiningSensor"/>.
        /// </summary>
        public string SelectedDefiningSensorInvalidText
        {
            get
            {
                var definingSensor = _selectedDefiningSensor;
                if (definingSensor == null)
                    return Resources.UniversalSensor_SelectedDefiningSensor_NotEmptyValidation;

                if (definingSensor.HasSameSensor(EmptySensor))
                    return Resources.UniversalSensor_SelectedDefiningSensor_NotEmptyValidation;

                return null;
            }
        }
        /// <summary>
        /// Gets the type of defining sensor.
        /// </summary>
        public DefiningSensorType DefiningSensorType
        {
            get { return _definingSensorType; }
            private set
            {
                _definingSensorType = value;

                // Exactly one panel is visible for Discrete or Analog and none for None, so the
                // view shows only the settings that apply to the selected sensor's type.
                switch (_definingSensorType)
                {
                    case DefiningSensorType.Discrete:
                        IsDiscretePreferenceVisible = true;
                        IsAnalogPreferenceVisible = false;
                        break;
                    case DefiningSensorType.Analog:
                        IsDiscretePreferenceVisible = false;
                        IsAnalogPreferenceVisible = true;
                        break;
                    default:
                        IsDiscretePreferenceVisible = false;
                        IsAnalogPreferenceVisible = false;
                        break;
                }

                RaisePropertyChanged("DefiningSensorType");
                // IsValid depends on this type, so validity is re-raised whenever it changes.
                RaiseIsValidChanged();
            }
        }
        /// <summary>
        /// Gets whether is visible preference for the defining sensor type <see cref="DefiningSensorType.Discrete"/>.
        /// </summary>
        public bool IsDiscretePreferenceVisible
        {
            get { return _isDiscretePreferenceVisible; }
            private set
            {
                _isDiscretePreferenceVisible = value;
                RaisePropertyChanged("IsDiscretePreferenceVisible");
            }
        }
        /// <summary>
        /// Gets whether is visible preference for the defining sensor type <see cref="DefiningSensorType.Analog"/>.
        /// </summary>
        public bool IsAnalogPreferenceVisible
        {
            get { return _isAnalogPreferenceVisible; }
            private set
            {
                _isAnalogPreferenceVisible = value;
                RaisePropertyChanged("IsAnalogPreferenceVisible");
            }
        }

        /// <summary>
        /// Gets or sets the value for displaing when virtual sensor is activated.
        /// </summary>
        public string ActivatedDisplayText
        {
            get { return _activatedDisplayText; }
            set
            {
                // Written without any check, null included, unlike the name and thresholds.
                // InRangeDisplayText writes the same model field, so whichever of the two was set
                // last decides the stored text.
                _universalSensor.ActivatedDisplayText = value;
                _activatedDisplayText = value;

                RaisePropertyChanged("ActivatedDisplayText");
                IsChanged = true;
            }
        }
        /// <summary>
        /// Gets the default value for displaing when virtual sensor is activated.
        /// </summary>
        public string ActivatedDisplayTextDefaultValue
        {
            get { return Resources.UniversalSensor_ActivatedText_Default; }
        }
        /// <summary>
        /// Gets or sets the value for displaing when virtual sensor is deactivated.
        /// </summary>
        public string DeactivatedDisplayText
        {
            get { return _deactivatedDisplayText; }
            set
            {
                // Shares its model field with OutOfRangeDisplayText; the later of the two setters
                // decides the stored text.
                _universalSensor.DeactivatedDisplayText = value;
                _deactivatedDisplayText = value;

                RaisePropertyChanged("DeactivatedDisplayText");
                IsChanged = true;
            }
        }
        /// <summary>
        /// Gets the default value for displaing when virtual sensor is deactivated.
        /// </summary>
        public string DeactivatedDisplayTextDefaultValue
        {
            get { return Resources.UniversalSensor_DeactivatedText_Default; }
        }
        /// <summary>
        /// Gets the title for preferences when virtual sensor is activated.
        /// </summary>
        public string InRangeLabel
        {
            get { return Resources.UniversalSensor_InRangeState_Label; }
        }
        /// <summary>
        /// Gets the title for preferences when virtual sensor is deactivated.
        /// </summary>
        public string OutOfRangeLabel
        {
            get { return Resources.UniversalSensor_OutOfRangeState_Label; }
        }
        /// <summary>
        /// Gets or sets the value for displaing when virtual sensor is activated.
        /// </summary>
        public string InRangeDisplayText
        {
            get { return _inRangeDisplayText; }
            set
            {
                // Shares the model's ActivatedDisplayText with the ActivatedDisplayText property,
                // so only one of the two texts survives in the sensor.
                _universalSensor.ActivatedDisplayText = value;
                _inRangeDisplayText = value;

                RaisePropertyChanged("InRangeDisplayText");
                IsChanged = true;
            }
        }
        /// <summary>
        /// Gets the default value for displaing when virtual sensor is activated.
        /// </summary>
        public string InRangeDisplayTextDefaultValue
        {
            get { return Resources.UniversalSensor_InRangeText_Default; }
        }
        /// <summary>
        /// Gets or sets the value for displaing when virtual sensor is deactivated.
        /// </summary>
        public string OutOfRangeDisplayText
        {
            get { return _outOfRangeDisplayText; }
            set
            {
                // Shares the model's DeactivatedDisplayText with the DeactivatedDisplayText
                // property; the last one set wins.
                _universalSensor.DeactivatedDisplayText = value;
                _outOfRangeDisplayText = value;

                RaisePropertyChanged("OutOfRangeDisplayText");
                IsChanged = true;
            }
        }
        /// <summary>
        /// Gets the default value for displaing when virtual sensor is deactivated.
        /// </summary>
        public string OutOfRangeDisplayTextDefaultValue
        {
            get { return Resources.UniversalSensor_OutOfRangeText_Default; }
        }

        /// <summary>
        /// Gets or sets the lower threshold for the defining analog sensor.
        /// </summary>
        public double? AnalogRangeLowerThreshold
        {
            get { return _analogRangeLowerThreshold; }
            set
            {
                _analogRangeLowerThreshold = value;

                // A rejected value stays only in the local field, and the sensor keeps its
                // previous lower threshold.
                if (AnalogRangeLowerThresholdIsValid)
                {
                    _universalSensor.AnalogRangeLowerThreshold = _analogRangeLowerThreshold;
                    
                    // The upper value is re-checked because it may have been rejected earlier only
                    // for being below the old lower value. Example: lower 10 and upper 5 leaves 5
                    // unwritten; setting lower to 2 makes 5 valid, so both 2 and 5 are written.
                    if (AnalogRangeUpperThresholdIsValid)
                        _universalSensor.AnalogRangeUpperThreshold = _analogRangeUpperThreshold;
                    
                    IsChanged = true;
                }

                RaisePropertyChanged("AnalogRangeLowerThreshold");
                RaiseIsValidChanged();
            }
        }
        /// <summary>
        /// Gets max value for changes to the lower threshold.
        /// </summary>
        public double AnalogRangeLowerThresholdMaxValue
        {
            // Together with the minimum, this lets the lower threshold run from -65535 to 65535
            // inclusive.
            get { return 65535d; }
        }
        /// <summary>
        /// Gets min value for changes to the lower threshold.
        /// </summary>
        public double AnalogRangeLowerThresholdMinValue
        {
            get { return -65535d; }
        }
        /// <summary>
        /// Gets the default value for the lower threshold.
        /// </summary>
        public double AnalogRangeLowerThresholdDefaultValue
        {
            // With the upper default of 65535, a sensor with no stored thresholds starts with the
            // range 0 to 65535.
            get { return 0d; }
        }
        /// <summary>
        /// Gets whether current value for property <see cref="AnalogRangeLowerThreshold"/> is valid.
        /// </summary>
        public bool AnalogRangeLowerThresholdIsValid
        {
            get
            {
                // The value must be set, the upper value must be set and not below it, and it must
                // lie within the min and max bounds. Equal values such as 7 and 7 pass.
                var analogRangeLowerThreshold = _analogRangeLowerThreshold;
                if (!analogRangeLowerThreshold.HasValue)
                    return false;

                var analogRangeUpperThreshold = AnalogRangeUpperThreshold;
                if (!analogRangeUpperThreshold.HasValue)
                    return false;

                if (analogRangeUpperThreshold.Value < analogRangeLowerThreshold)
                    return false;

                if (analogRangeLowerThreshold >= AnalogRangeLowerThresholdMinValue
                    && analogRangeLowerThreshold <= AnalogRangeLowerThresholdMaxValue)
                    return true;

                return false;
            }
        }
        /// <summary>
        /// Gets invalid text for property <see cref="AnalogRangeLowerThreshold"/>.
        /// </summary>
        public string AnalogRangeLowerThresholdInvalidText
        {
            get
            {
                var analogRangeLowerThreshold = _analogRangeLowerThreshold;
                // Checks run in the same order as AnalogRangeLowerThresholdIsValid, so the message
                // names the first rule broken. For an empty value the allowed range is appended,
                // e.g. "(-65535 - 65535)".
                if (!analogRangeLowerThreshold.HasValue)
                    return string.Format("{0} ({1} - {2})",
                        Resources.UniversalSensor_LowerThreshold_NotEmptyValidation,
                        AnalogRangeLowerThresholdMinValue,
                        AnalogRangeLowerThresholdMaxValue);

                var analogRangeUpperThreshold = AnalogRangeUpperThreshold;
                if (!analogRangeUpperThreshold.HasValue)
                    return Resources.UniversalSensor_LowerThreshold_UpperThersholdNotSetValidation;

                if (analogRangeUpperThreshold.Value < analogRangeLowerThreshold)
                    return Resources.UniversalSensor_LowerThreshold_MoreThanUpperThersholdValidation;

                if (analogRangeLowerThreshold < AnalogRangeLowerThresholdMinValue)
                    return string.Format("{0} ({1})",
                        Resources.UniversalSensor_LowerThreshold_LessThanMinValueValidation,
                        AnalogRangeLowerThresholdMinValue);

                if (analogRangeLowerThreshold > AnalogRangeLowerThresholdMaxValue)
                    return string.Format("{0} ({1})",
                        Resources.UniversalSensor_LowerThreshold_MoreThanMaxValueValidation,
                        AnalogRangeLowerThresholdMaxValue);

                return null;
            }
        }
        /// <summary>
        /// Gets or sets the upper threshold for the defining analog sensor.
        /// </summary>
        public double? AnalogRangeUpperThreshold
        {
            get { return _analogRangeUpperThreshold; }
            set
            {
                _analogRangeUpperThreshold = value;

                // A rejected value stays only in the local field, and the sensor keeps its
                // previous upper threshold.
                if (AnalogRangeUpperThresholdIsValid)
                {
                    _universalSensor.AnalogRangeUpperThreshold = _analogRangeUpperThreshold;
                    
                    // Mirrors the lower setter. Example: lower 40 and upper 30 leaves 40
                    // unwritten; setting upper to 50 writes 50 and then 40, since 40 <= 50 is now
                    // valid.
                    if (AnalogRangeLowerThresholdIsValid)
                        _universalSensor.AnalogRangeLowerThreshold = _analogRangeLowerThreshold;
                    
                    IsChanged = true;
                }

                RaisePropertyChanged("AnalogRangeUpperThreshold");
                RaiseIsValidChanged();
            }
        }
        /// <summary>
        /// Gets max value for changes to the upper threshold.
        /// </summary>
        public double AnalogRangeUpperThresholdMaxValue
        {
            // The upper threshold accepts the same range as the lower one, -65535 to 65535
            // inclusive.
            get { return 65535d; }
        }
        /// <summary>
        /// Gets min value for changes to the upper threshold.
        /// </summary>
        public double AnalogRangeUpperThresholdMinValue
        {
            get { return -65535d; }
        }
        /// <summary>
        /// Gets the default value for the upper threshold.
        /// </summary>
        public double AnalogRangeUpperThresholdDefaultValue
        {
            // Defaults to the maximum, so an unstored range covers everything from the lower
            // default upward.
            get { return 65535d; }
        }
        /// <summary>
        /// Gets whether current value for property <see cref="AnalogRangeUpperThreshold"/> is valid.
        /// </summary>
        public bool AnalogRangeUpperThresholdIsValid
        {
            get
            {
                // Mirror of the lower check: both values must be set, the lower value must not
                // exceed this one, and this one must lie within its bounds.
                var analogRangeUpperThreshold = _analogRangeUpperThreshold;
                if (!analogRangeUpperThreshold.HasValue)
                    return false;

                var analogRangeLowerThreshold = AnalogRangeLowerThreshold;
                if (!analogRangeLowerThreshold.HasValue)
                    return false;

                if (analogRangeLowerThreshold.Value > analogRangeUpperThreshold)
                    return false;

                if (analogRangeUpperThreshold >= AnalogRangeUpperThresholdMinValue
                    && analogRangeUpperThreshold <= AnalogRangeUpperThresholdMaxValue)
                    return true;

                return false;
            }
        }
        /// <summary>
        /// Gets invalid text for property <see cref="AnalogRangeUpperThreshold"/>.
        /// </summary>
        public string AnalogRangeUpperThresholdInvalidText
        {
            get
            {
                // Checks run in the same order as AnalogRangeUpperThresholdIsValid, so the first
                // broken rule decides the message; an empty value reports the allowed range.
                var analogRangeUpperThreshold = _analogRangeUpperThreshold;
                if (!analogRangeUpperThreshold.HasValue)
                    return string.Format("{0} ({1} - {2})",
                        Resources.UniversalSensor_UpperThreshold_NotEmptyValidation,
                        AnalogRangeUpperThresholdMinValue,
                        AnalogRangeUpperThresholdMaxValue);

                var analogRangeLowerThreshold = AnalogRangeLowerThreshold;
                if (!analogRangeLowerThreshold.HasValue)
                    return Resources.UniversalSensor_LowerThreshold_LowerThersholdNotSetValidation;

                if (analogRangeLowerThreshold.Value > analogRangeUpperThreshold)
                    return Resources.UniversalSensor_UpperThreshold_MoreThanLowerThersholdValidation;

                if (analogRangeUpperThreshold < AnalogRangeUpperThresholdMinValue)
                    return string.Format("{0} ({1})",
                        Resources.UniversalSensor_UpperThreshold_LessThanMinValueValidation,
                        AnalogRangeUpperThresholdMinValue);

                if (analogRangeUpperThreshold > AnalogRangeLowerThresholdMaxValue)
                    return string.Format("{0} ({1})",
                        Resources.UniversalSensor_UpperThreshold_MoreThanMaxValueValidation,
                        AnalogRangeUpperThresholdMaxValue);

                return null;
            }
        }

        /// <summary>
        /// Gets or sets whether use inversion of value for defining analog sensor.
        /// </summary>
        public bool UseInversion
        {
            get { return _useInversion; }
            set
            {
                // Written to the sensor without a check. The threshold notifications make bound
                // views re-read both threshold values, although this setter doesn't change them.
                _useInversion = value;
                _universalSensor.UseInversion = value;
                RaisePropertyChanged("UseInversion");
                RaisePropertyChanged("AnalogRangeUpperThreshold");
                RaisePropertyChanged("AnalogRangeLowerThreshold");
                RaisePropertyChanged("InversionDescription");
                IsChanged = true;
            }
        }
        /// <summary>
        /// Gets description for current state <see cref="UseInversion"/>.
        /// </summary>
        public string InversionDescription
        {
            get
            {
                // Returns the disabled or enabled analog text, depending on UseInversion alone.
                if (!UseInversion)
                    return Resources.UniversalSensor_Inversion_DisabledAnalogDescription;

                return Resources.UniversalSensor_Inversion_EnabledAnalogDescription;
            }
        }

        /// <summary>
        /// Gets whether all values for current instance are valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Validity follows the defining type. None, which also covers the empty selection,
                // is never valid. Discrete needs only a name, since thresholds apply only to
                // analog sensors. Analog also needs both thresholds. SelectedDefiningSensorIsValid
                // is not checked separately because an empty selection always yields None.
                switch (this.DefiningSensorType)
                {
                    case DefiningSensorType.None:
                        return false;
                    case DefiningSensorType.Discrete:
                        return IndividualNameIsValid;
                    case DefiningSensorType.Analog:
                        return IndividualNameIsValid
                            && AnalogRangeLowerThresholdIsValid
                            && AnalogRangeUpperThresholdIsValid;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Returns the error text for one bound property, or null when it has no error; unlisted
        /// names also get null.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "IndividualName":
                        if (!IndividualNameIsValid)
                            return IndividualNameInvalidText;
                        break;
                    case "SelectedDefiningSensor":
                        if (!SelectedDefiningSensorIsValid)
                            return SelectedDefiningSensorInvalidText;
                        break;
                    // Threshold errors are reported only while the defining type is Analog, so
                    // leftover threshold values don't flag a discrete setup.
                    case "AnalogRangeLowerThreshold":
                        if (DefiningSensorType == DefiningSensorType.Analog)
                        {
                            if (!AnalogRangeLowerThresholdIsValid)
                                return AnalogRangeLowerThresholdInvalidText;
                        }
                        break;
                    case "AnalogRangeUpperThreshold":
                        if (DefiningSensorType == DefiningSensorType.Analog)
                        {
                            if (!AnalogRangeUpperThresholdIsValid)
                                return AnalogRangeUpperThresholdInvalidText;
                        }
                        break;
                    // A null name asks for the object as a whole and yields the general not-valid
                    // message when IsValid is false.
                    case null:
                        if (!IsValid)
                            return Resources.UniversalSensor_NotValid;
                        break;
                }

                return null;
            }
        }
    }
}

/*
 * Represents one universal sensor as a logic rule item with an On (code 1) and Off (code 0)
 * choice, and follows the same baseline scheme as the logical sensor item. The constructors set
 * the choice and its baseline, Save and CancelChanges commit or restore it, and IsChanged compares
 * the two by code. Unlike that item, its caption and the text of both choices can be replaced
 * later, with change notifications, so the labels can follow the sensor's own wording. Identity
 * comes from sensor number and sensor type only.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Universal;
using LogicRuleItemSensorValue = Scout.Platform.Domain.Units.LogicRules.Items.Sensor.LogicRuleItemSensorValue;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems
{
    public sealed partial class UniversalSensorItemViewModel: ViewModelBase, ILogicRuleItemViewModel
    {
        private static readonly SolidColorBrush NormalSensorStateForeground = new SolidColorBrush(Colors.Black);
        private static readonly SolidColorBrush InvalidSensorStateForeground = new SolidColorBrush(Colors.Red);

        private LogicRuleItemValueViewModel _initialValue;
        
        public readonly ushort SensorNumber;
        public readonly SensorType SensorType;
        private readonly bool _isReadonly;
        /// <summary>
        /// Not readonly, because ItemDisplayText can be reassigned after construction.
        /// </summary>
        private string _displayText;
        private readonly ObservableCollection<LogicRuleItemValueViewModel> _values;
        private LogicRuleItemValueViewModel _selectedValue;
        private SolidColorBrush _foreground;

        public bool IsReadOnly => _isReadonly;

        public bool IsChanged => !SelectedValue.Equals(_initialValue);

        /// <summary>
        /// Raises a notification on every set, even when the text is unchanged.
        /// </summary>
        public string ItemDisplayText
        {
            get { return _displayText; }
            set
            {
                _displayText = value;
                RaisePropertyChanged(nameof(ItemDisplayText));
            }
        }

        public ObservableCollection<LogicRuleItemValueViewModel> Values => _values;

        public LogicRuleItemValueViewModel SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                if (_selectedValue == value) return;
                _selectedValue = value;
                RaisePropertyChanged(nameof(SelectedValue));
            }
        }

        /// <summary>
        /// Write-only; validity shows only as a black or red Foreground.
        /// </summary>
        public bool IsValid
        {
            set { Foreground = value ? NormalSensorStateForeground : InvalidSensorStateForeground; }
        }

        public  SolidColorBrush Foreground
        {
            get { return _foreground; }
            private set { _foreground = value; }
        }

        public UniversalSensorItemViewModel(ushort sensorNumber, SensorType sensorType, string displayText, bool isReadOnly)
        {
            SensorNumber = sensorNumber;
            SensorType = sensorType;
            _displayText = displayText;
            _isReadonly = isReadOnly;

            var textOn = Resources.LogicRules_LogicRuleDialog_ValueText_On;
            var textOff = Resources.LogicRules_LogicRuleDialog_ValueText_Off;

            // These generic On/Off texts hold until UpdateValuesDisplayText replaces them with the
            // sensor's own labels.
            var valueOn = new LogicRuleItemValueViewModel(1, textOn);
            var valueOff = new LogicRuleItemValueViewModel(0, textOff);

            _values = new ObservableCollection<LogicRuleItemValueViewModel>{ valueOn , valueOff };
            _selectedValue = valueOn;
            _initialValue = _selectedValue;
        }

        public UniversalSensorItemViewModel(UniversalSensor universalSensor, LogicRuleItemSensorValue sensorValue, string displayText, bool isReadOnly) : this(universalSensor.Number, universalSensor.SensorType, displayText, isReadOnly)
        {
            // If sensorValue's integer is neither 0 nor 1, On stays selected as the baseline.
            foreach (var value in Values)
            {
                if (value.Value == (int) sensorValue)
                {
                    _selectedValue = value;
                    _initialValue = _selectedValue;
                    break;
                }
            }
        }

        internal LogicRuleItemSensorValue GetSensorValue()
        {
            return (LogicRuleItemSensorValue)SelectedValue.Value;
        }

        /// <summary>
        /// Relabels the existing choice objects in place, so the selection and baseline stay the
        /// same instances. IsChanged is unaffected, because equality ignores text.
        /// </summary>
        internal void UpdateValuesDisplayText(UniversalSensor universalSensor)
        {
            // A missing label becomes an empty string rather than null.
            var onDisplayText = universalSensor.ActivatedDisplayText ?? string.Empty;
            var offDisplayText = universalSensor.DeactivatedDisplayText ?? string.Empty;

            foreach (var value in Values)
            {
                // Code 1 takes the activated text, and any other code, which the constructor makes
                // only 0, takes the deactivated text; each assignment raises that value's own
                // change notification.
                value.ValueDisplayText = value.Value == 1 ? onDisplayText : offDisplayText;
            }
        }

        public void Save()
        {
            _initialValue = _selectedValue;
        }

        public void CancelChanges()
        {
            // Uses the setter, so bound views are told about the restored choice.
            SelectedValue = _initialValue;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is UniversalSensorItemViewModel))
            {
                return false;
            }
            var other = (UniversalSensorItemViewModel) obj;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Same hash as the logical sensor item: sensor 3 gives 1191 XORed with the type's
            // integer.
            return SensorNumber * 397 ^ (int)SensorType;
        }

        private bool Equals(UniversalSensorItemViewModel other)
        {
            // Labels and selected value take no part in equality.
            var equalsSensorNumbers = SensorNumber == other.SensorNumber;
            var equalsSensorTypes = SensorType == other.SensorType;
            return equalsSensorNumbers && equalsSensorTypes;
        }
    }
}

/*
 * Represents one logical sensor as a logic rule item whose value is a choice between On (code 1)
 * and Off (code 0). The primary constructor builds both choices and starts on On. The sensor-based
 * constructor then selects the choice matching a stored LogicRuleItemSensorValue and makes it the
 * baseline. Save moves the baseline to the current choice, CancelChanges restores it, and
 * IsChanged compares the two by code. Items are identified by sensor number and sensor type, not
 * by their selected value.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using LogicRuleItemSensorValue = Scout.Platform.Domain.Units.LogicRules.Items.Sensor.LogicRuleItemSensorValue;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems
{
    public sealed partial class LogicalSensorItemViewModel: ViewModelBase, ILogicRuleItemViewModel
    {
        private static readonly SolidColorBrush NormalSensorStateForeground = new SolidColorBrush(Colors.Black);
        private static readonly SolidColorBrush InvalidSensorStateForeground = new SolidColorBrush(Colors.Red);

        private LogicRuleItemValueViewModel _initialValue;

        /// <summary>
        /// Together with SensorType this forms the item's identity for Equals and GetHashCode.
        /// </summary>
        public readonly ushort SensorNumber;
        public readonly SensorType SensorType;
        private readonly bool _isReadonly;
        private readonly string _displayText;
        private readonly ObservableCollection<LogicRuleItemValueViewModel> _values;
        private LogicRuleItemValueViewModel _selectedValue;
        private SolidColorBrush _foreground;

        public bool IsReadOnly => _isReadonly;

        public bool IsChanged => !SelectedValue.Equals(_initialValue);

        public string ItemDisplayText => _displayText;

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
        /// Write-only: the caller reports validity, and the item shows it only by switching
        /// Foreground between black and red.
        /// </summary>
        public bool IsValid
        {
            set { Foreground = value ? NormalSensorStateForeground : InvalidSensorStateForeground; }
        }

        /// <summary>
        /// Has no value until IsValid is first assigned; only IsValid changes it.
        /// </summary>
        public  SolidColorBrush Foreground
        {
            get { return _foreground; }
            private set { _foreground = value; }
        }

        public LogicalSensorItemViewModel(ushort sensorNumber, SensorType sensorType, string displayText, bool isReadOnly)
        {
            SensorNumber = sensorNumber;
            SensorType = sensorType;
            _displayText = displayText;
            _isReadonly = isReadOnly;

            var textOn = Resources.LogicRules_LogicRuleDialog_ValueText_On;
            var textOff = Resources.LogicRules_LogicRuleDialog_ValueText_Off;

            var valueOn = new LogicRuleItemValueViewModel(1, textOn);
            var valueOff = new LogicRuleItemValueViewModel(0, textOff);

            // On is listed first and is also the default choice.
            _values = new ObservableCollection<LogicRuleItemValueViewModel> { valueOn, valueOff };
            _selectedValue = valueOn;
            _initialValue = _selectedValue;
        }

        public LogicalSensorItemViewModel(Sensor logicalSensor, LogicRuleItemSensorValue sensorValue, string displayText, bool isReadOnly) : this(logicalSensor.Number, logicalSensor.SensorType, displayText, isReadOnly)
        {
            // A sensorValue whose integer is neither 0 nor 1 matches nothing, which leaves On
            // selected as the baseline.
            foreach (var value in Values)
            {
                if (value.Value == (int)sensorValue)
                {
                    _selectedValue = value;
                    _initialValue = _selectedValue;
                    break;
                }
            }
        }

        internal LogicRuleItemSensorValue GetSensorValue()
        {
            // Casts the chosen code back, so 1 and 0 map to whichever LogicRuleItemSensorValue
            // members have those integers.
            return (LogicRuleItemSensorValue)SelectedValue.Value;
        }

        public void Save()
        {
            _initialValue = _selectedValue;
        }

        public void CancelChanges()
        {
            SelectedValue = _initialValue;
        }

        public override bool Equals(object obj)
        {
            // Any object of another type, including null, returns false before the cast.
            if (!(obj is LogicalSensorItemViewModel))
            {
                return false;
            }
            var other = (LogicalSensorItemViewModel)obj;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so sensor 2 gives 794 XORed with the type's
            // integer value.
            return SensorNumber * 397 ^ (int)SensorType;
        }

        private bool Equals(LogicalSensorItemViewModel other)
        {
            // Selected value and display text are ignored, so two items for the same sensor are
            // equal whatever their state.
            var equalsSensorNumbers = SensorNumber == other.SensorNumber;
            var equalsSensorTypes = SensorType == other.SensorType;
            return equalsSensorNumbers && equalsSensorTypes;
        }
    }
}

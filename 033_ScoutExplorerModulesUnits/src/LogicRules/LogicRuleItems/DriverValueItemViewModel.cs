/*
 * Presents a driver condition in a logic rule as a pick list built from every member of
 * LogicRuleItemDriverValue, each wrapped with its localized text and integer value. The
 * constructors fill Values and choose the starting item, which also becomes the baseline.
 * SelectedValue then changes through the view, IsChanged compares it with the baseline, and Save
 * or CancelChanges either commits the current choice as the new baseline or restores the baseline.
 * GetDriverValue turns the chosen item back into the enum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using LogicRuleItemDriverValue = Scout.Platform.Domain.Units.LogicRules.Items.Driver.LogicRuleItemDriverValue;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems
{
    public class DriverValueItemViewModel : ViewModelBase, ILogicRuleItemViewModel
    {
        /// <summary>
        /// One shared brush serves every instance, since this item has no invalid state to show.
        /// </summary>
        private static readonly SolidColorBrush BlackBrush = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// Baseline for IsChanged and CancelChanges; only the constructors and Save move it.
        /// </summary>
        private LogicRuleItemValueViewModel _initialValue;
        private readonly bool _isReadonly;
        private readonly ObservableCollection<LogicRuleItemValueViewModel> _values;
        private LogicRuleItemValueViewModel _selectedValue;

        public bool IsReadOnly => _isReadonly;

        /// <summary>
        /// Compares by the items' integer Value through their Equals override, not by instance.
        /// </summary>
        public bool IsChanged => !SelectedValue.Equals(_initialValue);

        public string ItemDisplayText => Resources.LogicRules_LogicRuleDialog_DriverItemDisplayText;

        public ObservableCollection<LogicRuleItemValueViewModel> Values => _values;

        public LogicRuleItemValueViewModel SelectedValue
        {
            get { return _selectedValue; }
            set
            {
                // A reference check: the items come from Values, so picking the current one again
                // raises no change notification.
                if (_selectedValue == value) return;
                _selectedValue = value;
                RaisePropertyChanged(nameof(SelectedValue));
            }
        }

        public bool IsValid => true; //Driver logic rule item can't be invalid

        public SolidColorBrush Foreground => BlackBrush;

        public DriverValueItemViewModel(bool isReadOnly)
        {
            _isReadonly = isReadOnly;

            var values = Enum.GetValues(typeof(LogicRuleItemDriverValue));
            var items = new List<LogicRuleItemValueViewModel>(values.Length);

            foreach (LogicRuleItemDriverValue driverValue in values)
            {
                var displayText = ConvertToString(driverValue);
                var itemValueViewModel = new LogicRuleItemValueViewModel((int)driverValue, displayText);
                items.Add(itemValueViewModel);
            }

            // Enum.GetValues returns members sorted by their underlying value (compared unsigned),
            // so the first of them becomes the default choice; an enum with no members would make
            // items[0] throw.
            _selectedValue = items[0];
            _initialValue = _selectedValue;
            _values = new ObservableCollection<LogicRuleItemValueViewModel>(items);
        }

        public DriverValueItemViewModel(LogicRuleItemDriverValue driverValue, bool isReadOnly) : this(isReadOnly)
        {
            // If no item carries driverValue's integer, the default chosen by the other
            // constructor stays selected and remains the baseline.
            foreach (var value in Values)
            {
                if (value.Value == (int)driverValue)
                {
                    _selectedValue = value;
                    _initialValue = _selectedValue;
                    break;
                }
            }
        }

        internal LogicRuleItemDriverValue GetDriverValue()
        {
            // The cast round-trips because each item's Value was made with (int)driverValue in the
            // constructor.
            return (LogicRuleItemDriverValue)SelectedValue.Value;
        }

        public void Save()
        {
            _initialValue = _selectedValue;
        }

        public void CancelChanges()
        {
            // Goes through the setter, so bound views are told about the restored choice.
            SelectedValue = _initialValue;
        }

        private static string ConvertToString(LogicRuleItemDriverValue driverValue)
        {
            switch (driverValue)
            {
                case LogicRuleItemDriverValue.None: // = 0
                    return Resources.LogicRules_ValueText_Driver_None;
                case LogicRuleItemDriverValue.Any: // = 1
                    return Resources.LogicRules_ValueText_Driver_Any;
                case LogicRuleItemDriverValue.Unknown: // = 2
                    return Resources.LogicRules_ValueText_Driver_Unknown;
                case LogicRuleItemDriverValue.Correct: // = 3
                    return Resources.LogicRules_ValueText_Driver_Correct;
                // A member with no matching case gets empty display text but still appears in
                // Values.
                default:
                    return string.Empty;
            }
        }
    }
}

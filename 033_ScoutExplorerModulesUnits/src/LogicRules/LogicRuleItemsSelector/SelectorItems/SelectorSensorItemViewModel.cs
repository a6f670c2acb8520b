/*
 * Represents one selectable sensor in the picker, identified by its number and sensor type. It
 * carries an IsAddedToLogicRule flag that raises a change notification on each set. Equality
 * compares only number and type, both against other picker entries and against logical or
 * universal sensor rule items. This lets the selector find the entry behind a given rule item.
 */
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItemsSelector.SelectorItems
{
    public sealed class SelectorSensorItemViewModel : ViewModelBase
    {
        internal readonly ushort Number;
        internal readonly SensorType Type;

        private readonly string displayText;
        /// <summary>
        /// Set by the selector when an entry is picked or replayed, and cleared by ResetItem.
        /// </summary>
        private bool _isAddedToLogicRule;

        public string SelectorItemDisplayText => displayText;

        public bool IsAddedToLogicRule
        {
            get => _isAddedToLogicRule;
            set
            {
                _isAddedToLogicRule = value;
                RaisePropertyChanged(nameof(IsAddedToLogicRule));
            }
        }

        public SelectorSensorItemViewModel(ushort number, SensorType type, string displayText)
        {
            Number = number;
            Type = type;
            this.displayText = displayText;
        }

        /// <summary>
        /// Routes to the typed overloads. Any other object, including null, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SelectorSensorItemViewModel selectorItem)
                return this.Equals(selectorItem);
            return obj is ILogicRuleItemViewModel logicRuleItem && this.Equals(logicRuleItem);
        }

        /// <summary>
        /// Uses the same two fields as Equals, so equal entries hash alike. For number 2 and a type
        /// whose integer value is 5: 2 * 397 = 794, and 794 ^ 5 = 799.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (Number * 397) ^ (unchecked((int)Type));
            }
        }

        /// <summary>
        /// Driver items never match. Logical and universal sensor items match on their SensorNumber
        /// and SensorType. Any other item kind, or null, gives false.
        /// </summary>
        internal bool Equals(ILogicRuleItemViewModel logicRuleItem)
        {
            if (logicRuleItem is DriverValueItemViewModel)
                return false;

            if (logicRuleItem is LogicalSensorItemViewModel logicalSensorItem)
                return this.Equals(logicalSensorItem.SensorNumber, logicalSensorItem.SensorType);

            return logicRuleItem is UniversalSensorItemViewModel universalSensorItem &&
                   this.Equals(universalSensorItem.SensorNumber, universalSensorItem.SensorType);
        }

        internal bool Equals(SelectorSensorItemViewModel other)
        {
            if (other is null)
                return false;

            return this.Equals(other.Number, other.Type);
        }

        internal bool Equals(ushort sensorNumber, SensorType sensorType) =>
            Number == sensorNumber && Type == sensorType;
    }
}

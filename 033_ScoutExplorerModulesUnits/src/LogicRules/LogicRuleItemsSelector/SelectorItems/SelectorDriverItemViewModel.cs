/*
 * Pairs one driver value with its display text for the picker. The selector reads Value when it
 * builds a driver rule item, and the view binds to SelectorItemDisplayText.
 */
using Scout.Infrastructure.Client;
using Scout.Platform.Domain.Units.LogicRules.Items.Driver;
using Scout.Plugins.Core.Sensors;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItemsSelector.SelectorItems
{
    public sealed class SelectorDriverItemViewModel : ViewModelBase
    {
        internal readonly LogicRuleItemDriverValue Value;
        private readonly string displayText;

        public string SelectorItemDisplayText => displayText;

        public SelectorDriverItemViewModel(LogicRuleItemDriverValue value, string displayText)
        {
            Value = value;
            this.displayText = displayText;
        }
    }
}

/*
 * Immutable named rule with an on/off flag and the root of its item tree, which nests further
 * through LogicRuleItem.Items.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.LogicRules
{
	public sealed class LogicRule
	{
		public readonly string Name;

		public readonly bool IsEnabled;

		public readonly LogicRuleItem RootItem;

		public LogicRule(string name, bool isEnabled, LogicRuleItem rootItem)
		{
			Name = name;
			IsEnabled = isEnabled;
			RootItem = rootItem;
		}
	}
}

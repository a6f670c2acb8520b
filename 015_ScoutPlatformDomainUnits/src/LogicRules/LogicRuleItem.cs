/*
 * Node of a rule's tree, holding a type string, a property container of options like those the
 * driver and sensor views read, and its child items.
 */
using Scout.Platform.Library;
using System.Collections.Generic;

namespace Scout.Platform.Domain.Units.LogicRules
{
	public class LogicRuleItem
	{
		public readonly string Type;

		public readonly PropertyContainer Options;

		public readonly IReadOnlyList<LogicRuleItem> Items;

		public LogicRuleItem(string type, PropertyContainer options, IReadOnlyList<LogicRuleItem> items)
		{
			Type = type;
			Options = options;
			Items = items;
		}
	}
}

/*
 * Read-only access to a driver condition's options. Value reads "v" as the editor does, and Edit
 * hands the same options to a new editor.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.LogicRules.Items.Driver
{
	public sealed class LogicRuleItemDriverView
	{
		private readonly PropertyContainer _properties;

		public LogicRuleItemDriverValue? Value
		{
			get
			{
				int? storedValue = _properties?.GetInt32("v");
				return (!storedValue.HasValue) ? null : new LogicRuleItemDriverValue?((LogicRuleItemDriverValue)storedValue.GetValueOrDefault());
			}
		}

		public LogicRuleItemDriverView(PropertyContainer options)
		{
			// Kept as given, possibly null; Value then reads null and Edit starts from empty
			// options.
			_properties = options;
		}

		public LogicRuleItemDriverEditor Edit()
		{
			return new LogicRuleItemDriverEditor(_properties);
		}
	}
}

/*
 * Edits the options of a driver condition in a logic rule, where the single Value is stored as an
 * integer under "v" and cast to and from LogicRuleItemDriverValue. Start from existing options or
 * from none, change Value, then call Save to get a new PropertyContainer for the rule item.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.LogicRules.Items.Driver
{
	public sealed class LogicRuleItemDriverEditor
	{
		private readonly PropertyContainerEditor _properties;

		internal const string ValueKey = "v";

		public LogicRuleItemDriverValue? Value
		{
			get
			{
				// Casts the stored integer with no check that it is a defined member, so any
				// number comes back as that enum type, and a missing value gives null.
				int? storedValue = _properties?.GetInt32("v");
				return (!storedValue.HasValue) ? null : new LogicRuleItemDriverValue?((LogicRuleItemDriverValue)storedValue.GetValueOrDefault());
			}
			set
			{
				PropertyContainerEditor properties = _properties;
				if (properties != null)
				{
					string key = "v";
					LogicRuleItemDriverValue? logicRuleItemDriverValue = value;
					// A null Value goes to SetInt32 as null; otherwise the enum's integer value is
					// written.
					properties.SetInt32(key, (logicRuleItemDriverValue.HasValue ? new int?((int)logicRuleItemDriverValue.GetValueOrDefault()) : null));
				}
			}
		}

		public LogicRuleItemDriverEditor(PropertyContainer options)
		{
			_properties = (options?.ToEditor() ?? new PropertyContainerEditor(null));
		}

		/// <summary>
		/// Starts from empty options, for a new condition.
		/// </summary>
		public LogicRuleItemDriverEditor()
			: this(null)
		{
		}

		public PropertyContainer Save()
		{
			return _properties?.ToContainer();
		}
	}
}

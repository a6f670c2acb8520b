/*
 * Immutable holder for a list of logic rules, stored exactly as passed in.
 */
using System.Collections.Generic;

namespace Scout.Platform.Domain.Units.LogicRules
{
	public sealed class LogicRuleProfile
	{
		public readonly IReadOnlyList<LogicRule> LogicRules;

		public LogicRuleProfile(IReadOnlyList<LogicRule> logicRules)
		{
			LogicRules = logicRules;
		}
	}
}

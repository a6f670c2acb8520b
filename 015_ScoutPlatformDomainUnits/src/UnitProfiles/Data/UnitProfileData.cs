/*
 * Serialized settings of a unit profile, holding only the logic-rule profile format version.
 */
using Newtonsoft.Json;

namespace Scout.Platform.Domain.Units.UnitProfiles.Data
{
	public sealed class UnitProfileData
	{
		/// <summary>
		/// Written as "v" and left out when it is 0, so version 2 gives {"v":2} and version 0 gives
		/// {}.
		/// </summary>
		[JsonProperty("v", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
		public readonly int LogicRuleProfileFormatVersion;

		public UnitProfileData(int logicRuleProfileFormatVersion)
		{
			LogicRuleProfileFormatVersion = logicRuleProfileFormatVersion;
		}
	}
}

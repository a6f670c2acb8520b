/*
 * Read-only access to a unit profile's "rules" and "data" strings, using the editor's keys. Unlike
 * the other views, its constructor is public.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.UnitProfiles
{
	public sealed class DomainUnitProfileView
	{
		private readonly PropertyContainer _properties;

		public readonly int UnitId;

		public string LogicRuleProfile
		{
			get
			{
				return _properties.GetString("rules");
			}
		}

		public string Data
		{
			get
			{
				return _properties.GetString("data");
			}
		}

		public DomainUnitProfileView(DomainUnitProfile profile)
		{
			UnitId = profile.UnitId;
			// Null properties become an empty container, so both getters can call it directly.
			_properties = (profile.Properties ?? new PropertyContainer(null));
		}
	}
}

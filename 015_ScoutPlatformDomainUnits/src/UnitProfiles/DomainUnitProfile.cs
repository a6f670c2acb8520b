/*
 * Immutable snapshot of a unit's profile properties, keyed by unit id. ToView reads it, and
 * ToEditor returns an editor whose Save yields a new snapshot.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.UnitProfiles
{
	public sealed class DomainUnitProfile
	{
		public readonly int UnitId;

		public readonly PropertyContainer Properties;

		public DomainUnitProfile(int unitId, PropertyContainer properties)
		{
			UnitId = unitId;
			Properties = properties;
		}

		public DomainUnitProfileView ToView()
		{
			return new DomainUnitProfileView(this);
		}

		public DomainUnitProfileEditor ToEditor()
		{
			return new DomainUnitProfileEditor(this);
		}
	}
}

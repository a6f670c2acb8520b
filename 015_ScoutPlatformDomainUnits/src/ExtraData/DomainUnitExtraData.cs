/*
 * Immutable snapshot of a unit's free-form properties, keyed by unit id. ToView gives read access
 * and ToEditor gives an editor whose Save returns a new snapshot. Both wrappers replace null
 * Properties with an empty container.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.ExtraData
{
	public sealed class DomainUnitExtraData
	{
		public readonly int UnitId;

		public readonly PropertyContainer Properties;

		public DomainUnitExtraData(int unitId, PropertyContainer properties)
		{
			UnitId = unitId;
			Properties = properties;
		}

		public DomainUnitExtraDataView ToView()
		{
			return new DomainUnitExtraDataView(this);
		}

		public DomainUnitExtraDataEditor ToEditor()
		{
			return new DomainUnitExtraDataEditor(this);
		}
	}
}

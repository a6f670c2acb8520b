/*
 * Immutable record of a unit type, holding an integer id, a name and a description set once in the
 * constructor.
 */
namespace Scout.Platform.Domain.Units
{
	public sealed class DomainUnitType
	{
		public readonly int UnitTypeId;

		public readonly string Name;

		public readonly string Description;

		public DomainUnitType(int unitTypeId, string name, string description)
		{
			this.UnitTypeId = unitTypeId;
			this.Name = name;
			this.Description = description;
		}
	}
}

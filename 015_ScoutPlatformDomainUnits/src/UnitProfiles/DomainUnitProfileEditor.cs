/*
 * Edits a unit profile's two string entries, the logic rule profile under "rules" and the data
 * text under "data". Save then produces a new DomainUnitProfile for the same unit.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.UnitProfiles
{
	public sealed class DomainUnitProfileEditor
	{
		private readonly PropertyContainerEditor _properties;

		public readonly int UnitId;

		internal const string LogicRuleProfileKey = "rules";

		internal const string DataKey = "data";

		public string LogicRuleProfile
		{
			get
			{
				return _properties.GetString("rules");
			}
			set
			{
				_properties.SetString("rules", value);
			}
		}

		public string Data
		{
			get
			{
				return _properties.GetString("data");
			}
			set
			{
				_properties.SetString("data", value);
			}
		}

		public DomainUnitProfileEditor(int unitId)
		{
			UnitId = unitId;
			_properties = new PropertyContainerEditor(null);
		}

		internal DomainUnitProfileEditor(DomainUnitProfile profile)
		{
			UnitId = profile.UnitId;
			// A profile with null Properties gives an empty editor rather than a null reference.
			_properties = (profile.Properties?.ToEditor() ?? new PropertyContainerEditor(null));
		}

		public DomainUnitProfile Save()
		{
			return new DomainUnitProfile(UnitId, _properties.ToContainer());
		}
	}
}

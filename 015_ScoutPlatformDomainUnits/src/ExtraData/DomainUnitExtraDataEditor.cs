/*
 * Mutable editor for a unit's property bag, where each typed property reads and writes one short
 * key in a PropertyContainerEditor. The keys cover naming, unit type, company, registration
 * details, timezone and the bound terminal's id, device type and serial. The getters and setters
 * repeat the key constants as literals, and the view uses the same literals, so all three must
 * stay equal. An editor is built empty for a new unit id or from an existing snapshot, and Save
 * returns a new DomainUnitExtraData with the same unit id.
 */
using Scout.Platform.Library;
using System;

namespace Scout.Platform.Domain.Units.ExtraData
{
	public class DomainUnitExtraDataEditor
	{
		public readonly int UnitId;

		/// <summary>
		/// Never null, because both constructors fall back to an empty editor.
		/// </summary>
		private readonly PropertyContainerEditor _properties;

		/// <summary>
		/// A key changed here must also change in the matching property below and in the view,
		/// since both spell it out as a literal.
		/// </summary>
		internal const string NameKey = "name";

		internal const string DescriptionKey = "descr";

		internal const string UnitTypeIdKey = "typeid";

		/// <summary>
		/// The unit type's name and description sit under their own keys beside UnitTypeId, and
		/// nothing here keeps them in step with it.
		/// </summary>
		internal const string UnitTypeNameKey = "typen";

		internal const string UnitTypeDescriptionKey = "typed";

		internal const string CompanyIdKey = "compid";

		internal const string StateNumberKey = "statenum";

		internal const string GarageNumberKey = "garagenum";

		internal const string VINKey = "vin";

		internal const string OwnerKey = "owner";

		internal const string BrandKey = "brand";

		internal const string ModelKey = "model";

		internal const string ColorKey = "color";

		internal const string PowerKey = "power";

		internal const string YearKey = "year";

		internal const string RegistrationKey = "reg";

		internal const string TimezoneOlsonIdKey = "timezone";

		/// <summary>
		/// The terminal id, device type and serial are stored on the unit as separate values, and
		/// nothing here keeps them in step with the terminal's own data.
		/// </summary>
		internal const string TerminalIdKey = "tid";

		internal const string TerminalDeviceTypeKey = "ttype";

		internal const string TerminalSerialIdKey = "tserial";

		public string Name
		{
			get
			{
				return _properties.GetString("name");
			}
			set
			{
				_properties.SetString("name", value);
			}
		}

		public string Description
		{
			get
			{
				return _properties.GetString("descr");
			}
			set
			{
				_properties.SetString("descr", value);
			}
		}

		public int? UnitTypeId
		{
			get
			{
				return _properties.GetInt32("typeid");
			}
			set
			{
				_properties.SetInt32("typeid", value);
			}
		}

		public string UnitTypeName
		{
			get
			{
				return _properties.GetString("typen");
			}
			set
			{
				_properties.SetString("typen", value);
			}
		}

		public string UnitTypeDescription
		{
			get
			{
				return _properties.GetString("typed");
			}
			set
			{
				_properties.SetString("typed", value);
			}
		}

		public int? CompanyId
		{
			get
			{
				return _properties.GetInt32("compid");
			}
			set
			{
				_properties.SetInt32("compid", value);
			}
		}

		public string StateNumber
		{
			get
			{
				return _properties.GetString("statenum");
			}
			set
			{
				_properties.SetString("statenum", value);
			}
		}

		public string GarageNumber
		{
			get
			{
				return _properties.GetString("garagenum");
			}
			set
			{
				_properties.SetString("garagenum", value);
			}
		}

		public string VIN
		{
			get
			{
				return _properties.GetString("vin");
			}
			set
			{
				_properties.SetString("vin", value);
			}
		}

		public string Owner
		{
			get
			{
				return _properties.GetString("owner");
			}
			set
			{
				_properties.SetString("owner", value);
			}
		}

		public string Brand
		{
			get
			{
				return _properties.GetString("brand");
			}
			set
			{
				_properties.SetString("brand", value);
			}
		}

		public string Model
		{
			get
			{
				return _properties.GetString("model");
			}
			set
			{
				_properties.SetString("model", value);
			}
		}

		public string Color
		{
			get
			{
				return _properties.GetString("color");
			}
			set
			{
				_properties.SetString("color", value);
			}
		}

		public string Power
		{
			get
			{
				return _properties.GetString("power");
			}
			set
			{
				_properties.SetString("power", value);
			}
		}

		/// <summary>
		/// Year and Power are plain strings, so nothing checks them as numbers on write.
		/// </summary>
		public string Year
		{
			get
			{
				return _properties.GetString("year");
			}
			set
			{
				_properties.SetString("year", value);
			}
		}

		public string Registration
		{
			get
			{
				return _properties.GetString("reg");
			}
			set
			{
				_properties.SetString("reg", value);
			}
		}

		/// <summary>
		/// Stored as given, with no check that the string names a real Olson timezone.
		/// </summary>
		public string TimezoneOlsonId
		{
			get
			{
				return _properties.GetString("timezone");
			}
			set
			{
				_properties.SetString("timezone", value);
			}
		}

		public int? TerminalId
		{
			get
			{
				return _properties.GetInt32("tid");
			}
			set
			{
				_properties.SetInt32("tid", value);
			}
		}

		public Guid? TerminalDeviceType
		{
			get
			{
				return _properties.GetGuid("ttype");
			}
			set
			{
				_properties.SetGuid("ttype", value);
			}
		}

		public string TerminalSerialId
		{
			get
			{
				return _properties.GetString("tserial");
			}
			set
			{
				_properties.SetString("tserial", value);
			}
		}

		public DomainUnitExtraDataEditor(int unitId)
		{
			UnitId = unitId;
			_properties = new PropertyContainerEditor(null);
		}

		internal DomainUnitExtraDataEditor(DomainUnitExtraData data)
		{
			UnitId = data.UnitId;
			// A snapshot with null Properties yields an empty editor.
			_properties = (data.Properties?.ToEditor() ?? new PropertyContainerEditor(null));
		}

		public DomainUnitExtraData Save()
		{
			// Each call builds a fresh snapshot from the current properties, keeping the same
			// UnitId.
			return new DomainUnitExtraData(UnitId, _properties.ToContainer());
		}
	}
}

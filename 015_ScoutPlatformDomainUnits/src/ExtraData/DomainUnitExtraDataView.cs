/*
 * Read-only view of a unit's extra data, in which each property reads, from the snapshot's
 * PropertyContainer, the literal key the unit editor writes. Only DomainUnitExtraData.ToView can
 * create it, since the constructor is internal. It holds the unit id and the container and nothing
 * else.
 */
using Scout.Platform.Library;
using System;

namespace Scout.Platform.Domain.Units.ExtraData
{
	public sealed class DomainUnitExtraDataView
	{
		public readonly int UnitId;

		private readonly PropertyContainer _properties;

		public string Name
		{
			get
			{
				// Every key here must stay equal to the editor's, or the view reads nothing the
				// editor saved.
				return _properties.GetString("name");
			}
		}

		public string Description
		{
			get
			{
				return _properties.GetString("descr");
			}
		}

		public int? UnitTypeId
		{
			get
			{
				return _properties.GetInt32("typeid");
			}
		}

		public string UnitTypeName
		{
			get
			{
				return _properties.GetString("typen");
			}
		}

		public string UnitTypeDescription
		{
			get
			{
				return _properties.GetString("typed");
			}
		}

		public int? CompanyId
		{
			get
			{
				return _properties.GetInt32("compid");
			}
		}

		public string StateNumber
		{
			get
			{
				return _properties.GetString("statenum");
			}
		}

		public string GarageNumber
		{
			get
			{
				return _properties.GetString("garagenum");
			}
		}

		public string VIN
		{
			get
			{
				return _properties.GetString("vin");
			}
		}

		public string Owner
		{
			get
			{
				return _properties.GetString("owner");
			}
		}

		public string Brand
		{
			get
			{
				return _properties.GetString("brand");
			}
		}

		public string Model
		{
			get
			{
				return _properties.GetString("model");
			}
		}

		public string Color
		{
			get
			{
				return _properties.GetString("color");
			}
		}

		public string Power
		{
			get
			{
				return _properties.GetString("power");
			}
		}

		public string Year
		{
			get
			{
				return _properties.GetString("year");
			}
		}

		public string Registration
		{
			get
			{
				return _properties.GetString("reg");
			}
		}

		public string TimezoneOlsonId
		{
			get
			{
				return _properties.GetString("timezone");
			}
		}

		public int? TerminalId
		{
			get
			{
				return _properties.GetInt32("tid");
			}
		}

		public Guid? TerminalDeviceType
		{
			get
			{
				return _properties.GetGuid("ttype");
			}
		}

		public string TerminalSerialId
		{
			get
			{
				return _properties.GetString("tserial");
			}
		}

		internal DomainUnitExtraDataView(DomainUnitExtraData data)
		{
			UnitId = data.UnitId;
			// Substitutes an empty container for null, so each getter can call it directly.
			_properties = (data.Properties ?? new PropertyContainer(null));
		}
	}
}

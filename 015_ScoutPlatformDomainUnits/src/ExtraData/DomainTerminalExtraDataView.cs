/*
 * Read-only counterpart of the terminal extra-data editor, in which each property reads, from the
 * snapshot's PropertyContainer, the key the editor writes. Because its constructor is internal, it
 * is created only through DomainTerminalExtraData.ToView. It holds nothing but the terminal id and
 * the container.
 */
using Scout.Platform.Library;
using System;

namespace Scout.Platform.Domain.Units.ExtraData
{
	public sealed class DomainTerminalExtraDataView
	{
		public readonly int TerminalId;

		private readonly PropertyContainer _properties;

		public Guid? DeviceType
		{
			get
			{
				// These literal keys must equal the editor's constants, or the view reads nothing
				// the editor saved.
				return _properties.GetGuid("type");
			}
		}

		public string SerialId
		{
			get
			{
				return _properties.GetString("serial");
			}
		}

		public int? UnitId
		{
			get
			{
				return _properties.GetInt32("unitid");
			}
		}

		public int? CompanyId
		{
			get
			{
				return _properties.GetInt32("compid");
			}
		}

		public int? BillingScopeId
		{
			get
			{
				return _properties.GetInt32("billscid");
			}
		}

		public string FirmwareVersion
		{
			get
			{
				return _properties.GetString("fwver");
			}
		}

		public string DeviceVersion
		{
			get
			{
				return _properties.GetString("devver");
			}
		}

		public string SimNumber
		{
			get
			{
				return _properties.GetString("sim");
			}
		}

		public string Password
		{
			get
			{
				return _properties.GetString("pass");
			}
		}

		public bool? UsePassword
		{
			get
			{
				return _properties.GetBoolean("usepass");
			}
		}

		public bool? UseLog
		{
			get
			{
				return _properties.GetBoolean("uselog");
			}
		}

		public bool? EnableAutoUpdateFirmware
		{
			get
			{
				return _properties.GetBoolean("enableautoupdatefirmware");
			}
		}

		public DomainTerminalConfigAccessType ConfigurationAccessType
		{
			get
			{
				// Uses the same mapping as the editor and reuses its flag check: a missing byte,
				// or one that is neither a member nor a valid flag mix, reads as Unknown.
				byte? storedValue = _properties.GetByte("confacc");
				if (!storedValue.HasValue || !(Enum.IsDefined(typeof(DomainTerminalConfigAccessType), storedValue) || DomainTerminalExtraDataEditor.IsKnownFlagCombination(storedValue.Value)))
				{
					return DomainTerminalConfigAccessType.Unknown;
				}
				return (DomainTerminalConfigAccessType)storedValue.Value;
			}
		}

		internal DomainTerminalExtraDataView(DomainTerminalExtraData data)
		{
			TerminalId = data.TerminalId;
			// A null Properties is replaced by an empty container, so the getters never
			// dereference null.
			_properties = (data.Properties ?? new PropertyContainer(null));
		}
	}
}

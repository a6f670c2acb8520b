/*
 * Mutable editor over a terminal's property bag, where each typed property reads and writes one
 * short string key in a PropertyContainerEditor. It is built either empty for a new terminal id or
 * from an existing DomainTerminalExtraData, and Save turns its current state into a new immutable
 * snapshot with the same terminal id. The view reads the same keys, spelled as literals, so both
 * sides must agree on them. The configuration access type is stored as one byte and becomes an
 * enum value again only when that byte names a member or, for a flags enum, a combination of
 * members.
 */
using Scout.Platform.Library;
using System;

namespace Scout.Platform.Domain.Units.ExtraData
{
	public sealed class DomainTerminalExtraDataEditor
	{
		public readonly int TerminalId;

		/// <summary>
		/// Never null, because both constructors fall back to an empty editor.
		/// </summary>
		private readonly PropertyContainerEditor _properties;

		/// <summary>
		/// Renaming any of these keys leaves values already stored under the old key unreadable
		/// through these properties and through the view.
		/// </summary>
		internal const string DeviceTypeKey = "type";

		internal const string SerialIdKey = "serial";

		internal const string UnitIdKey = "unitid";

		internal const string CompanyIdKey = "compid";

		internal const string BillingScopeIdKey = "billscid";

		internal const string FirmwareVersionKey = "fwver";

		internal const string DeviceVersionKey = "devver";

		internal const string SimNumberKey = "sim";

		internal const string PasswordKey = "pass";

		internal const string UsePasswordKey = "usepass";

		internal const string UseLogKey = "uselog";

		internal const string EnableAutoUpdateFirmwareKey = "enableautoupdatefirmware";

		internal const string ConfigurationAccessTypeKey = "confacc";

		public Guid? DeviceType
		{
			get
			{
				return _properties.GetGuid(DeviceTypeKey);
			}
			set
			{
				_properties.SetGuid(DeviceTypeKey, value);
			}
		}

		public string SerialId
		{
			get
			{
				return _properties.GetString(SerialIdKey);
			}
			set
			{
				_properties.SetString(SerialIdKey, value);
			}
		}

		/// <summary>
		/// Setting null passes null on to SetInt32 rather than writing a number.
		/// </summary>
		public int? UnitId
		{
			get
			{
				return _properties.GetInt32(UnitIdKey);
			}
			set
			{
				_properties.SetInt32(UnitIdKey, value);
			}
		}

		public int? CompanyId
		{
			get
			{
				return _properties.GetInt32(CompanyIdKey);
			}
			set
			{
				_properties.SetInt32(CompanyIdKey, value);
			}
		}

		public int? BillingScopeId
		{
			get
			{
				return _properties.GetInt32(BillingScopeIdKey);
			}
			set
			{
				_properties.SetInt32(BillingScopeIdKey, value);
			}
		}

		public string FirmwareVersion
		{
			get
			{
				return _properties.GetString(FirmwareVersionKey);
			}
			set
			{
				_properties.SetString(FirmwareVersionKey, value);
			}
		}

		public string DeviceVersion
		{
			get
			{
				return _properties.GetString(DeviceVersionKey);
			}
			set
			{
				_properties.SetString(DeviceVersionKey, value);
			}
		}

		public string SimNumber
		{
			get
			{
				return _properties.GetString(SimNumberKey);
			}
			set
			{
				_properties.SetString(SimNumberKey, value);
			}
		}

		public string Password
		{
			get
			{
				return _properties.GetString(PasswordKey);
			}
			set
			{
				_properties.SetString(PasswordKey, value);
			}
		}

		public bool? UsePassword
		{
			get
			{
				return _properties.GetBoolean(UsePasswordKey);
			}
			set
			{
				_properties.SetBoolean(UsePasswordKey, value);
			}
		}

		public bool? UseLog
		{
			get
			{
				return _properties.GetBoolean(UseLogKey);
			}
			set
			{
				_properties.SetBoolean(UseLogKey, value);
			}
		}

		public bool? EnableAutoUpdateFirmware
		{
			get
			{
				return _properties.GetBoolean(EnableAutoUpdateFirmwareKey);
			}
			set
			{
				_properties.SetBoolean(EnableAutoUpdateFirmwareKey, value);
			}
		}

		public DomainTerminalConfigAccessType ConfigurationAccessType
		{
			get
			{
				// Returns Unknown when nothing is stored, or when the byte is neither a defined
				// member nor, for a flags enum, made only of member bits.
				byte? storedValue = _properties.GetByte(ConfigurationAccessTypeKey);
				if (!storedValue.HasValue || !(Enum.IsDefined(typeof(DomainTerminalConfigAccessType), storedValue) || IsKnownFlagCombination(storedValue.Value)))
				{
					return DomainTerminalConfigAccessType.Unknown;
				}
				return (DomainTerminalConfigAccessType)storedValue.Value;
			}
			set
			{
				// Stored as a single byte, and reading it back goes through the checks in the
				// getter.
				_properties.SetByte(ConfigurationAccessTypeKey, (byte)value);
			}
		}

		/// <summary>
		/// Returns false unless the enum carries the Flags attribute. Otherwise it ORs every
		/// member's value into one mask and accepts the byte when it sets no bit outside that mask.
		/// For example, with members 1, 2 and 4 the mask is 7: a 5 passes, but 8 gives 8 &amp; ~7 =
		/// 8 and fails. A stored 0 passes for any flags enum.
		/// </summary>
		internal static bool IsKnownFlagCombination(byte value)
		{
			if (!typeof(DomainTerminalConfigAccessType).IsDefined(typeof(FlagsAttribute), false))
			{
				return false;
			}
			long known = 0;
			foreach (object member in Enum.GetValues(typeof(DomainTerminalConfigAccessType)))
			{
				known |= Convert.ToInt64(member);
			}
			return (value & ~known) == 0;
		}

		public DomainTerminalExtraDataEditor(int terminalId)
		{
			TerminalId = terminalId;
			// Starts from an empty property set for a new terminal id.
			_properties = new PropertyContainerEditor(null);
		}

		internal DomainTerminalExtraDataEditor(DomainTerminalExtraData data)
		{
			TerminalId = data.TerminalId;
			// A snapshot with null Properties gives an empty editor instead of a null reference.
			_properties = (data.Properties?.ToEditor() ?? new PropertyContainerEditor(null));
		}

		public DomainTerminalExtraData Save()
		{
			// Each call builds a new DomainTerminalExtraData from the editor's current properties.
			return new DomainTerminalExtraData(TerminalId, _properties.ToContainer());
		}
	}
}

/*
 * Device descriptions returned by the repository's device list calls: DeviceInfo from "/devices"
 * and DeviceInfoEx from "/devices-extended". DeviceInfoEx does not inherit from DeviceInfo. It
 * redeclares each of its properties and adds TerminalId, a nullable DeviceType, a nullable
 * CompanyId and a Nodes array, so a property added to one class does not appear on the other.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceInfo
	{
		public string SerialId { get; set; }

		public string SimNumber { get; set; }

		public int ProtocolCode { get; set; }

		public string Firm { get; set; }

		public string GosNumber { get; set; }

		public DateTime LastConnectDateTime { get; set; }

		public bool IsConfigurable { get; set; }

		public string FirmwareVersion { get; set; }
	}

	public class DeviceInfoEx
	{
		public int TerminalId { get; set; }

		public byte? DeviceType { get; set; }

		public string SerialId { get; set; }

		public string SimNumber { get; set; }

		public int ProtocolCode { get; set; }

		public string Firm { get; set; }

		public string GosNumber { get; set; }

		public DateTime LastConnectDateTime { get; set; }

		public bool IsConfigurable { get; set; }

		public string FirmwareVersion { get; set; }

		public int? CompanyId { get; set; }

		public Node[] Nodes { get; set; }
	}

	/// <summary>
	/// Per-node values are all bytes, including FirmwareVersion, which is a string on the
	/// device-level classes.
	/// </summary>
	public class Node
	{
		public string SerialId { get; set; }

		public byte NetNumber { get; set; }

		public byte DeviceType { get; set; }

		public byte HardwareVersion { get; set; }

		public byte BootloaderVersion { get; set; }

		public byte FirmwareVersion { get; set; }

		public byte BuildNumber { get; set; }
	}
}

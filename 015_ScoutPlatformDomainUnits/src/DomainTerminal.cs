/*
 * Immutable record of one terminal: its integer id, the device id it is bound to, and two version
 * strings, all set once by the constructor.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Platform.Domain.Units
{
	public sealed class DomainTerminal
	{
		public readonly int TerminalId;

		public readonly DeviceId DeviceId;

		public readonly string DeviceVersion;

		public readonly string FirmwareVersion;

		public DomainTerminal(int terminalId, DeviceId deviceId, string deviceVersion, string firmwareVersion)
		{
			TerminalId = terminalId;
			DeviceId = deviceId;
			DeviceVersion = deviceVersion;
			FirmwareVersion = firmwareVersion;
		}
	}
}

/*
 * Carries one device configuration task: its id, the target device, signature and data bytes, a
 * UTC timestamp, a finished flag and an optional device type.
 */
using Scout.Infrastructure.Devices;
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class ConfigurationTask
	{
		public Guid TaskId { get; set; }
		public DeviceId DeviceId { get; set; }
		public byte[] TaskSignature { get; set; }
		public byte[] TaskData { get; set; }
		public DateTime TimestampUtc { get; set; }
		public bool IsFinished { get; set; }
		public byte? DeviceType { get; set; }
	}
}

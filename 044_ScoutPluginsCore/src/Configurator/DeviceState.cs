/*
 * Connection flag and byte work mode of one device, with the time kept in TimestampUtc.
 */
using Scout.Infrastructure.Devices;

using System;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceState
	{
		public DeviceId DeviceId { get; set; }

		public bool IsConnected { get; set; }

		public byte WorkMode { get; set; }

		public DateTime TimestampUtc { get; set; }
	}
}

/*
 * Pairs a device id with its binary configuration and a UTC timestamp.
 */
using System;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceConfiguration
	{
		public DeviceId DeviceId { get; set; }
		public byte[] BinaryConfiguration { get; set; }
		public DateTime TimestampUtc { get; set; }
	}
}

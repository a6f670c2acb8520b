/*
 * Describes one device protocol: its protocol id, an optional device id, the type and protocol
 * descriptors, a configuration provider, a serializer and a ForXlOnly flag.
 */
using System;

using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.Protocols.Common
{
	public interface IProtocol
	{
		System.Guid? DeviceId { get; }

		System.Guid ProtocolId { get; }

		IDeviceTypeDescriptor DeviceTypeDescriptor { get; }

		IDeviceDataProtocolDescriptor ProtocolDescriptor { get; }

		IDeviceTypeConfigurationProvider ConfigurationProvider { get; }

		IDeviceDataProtocolSerializer ProtocolSerializer { get; }

		bool ForXlOnly { get; }
	}
}

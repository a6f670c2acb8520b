/*
 * Describes the Teltonika protocol to ProtocolRegister, which finds it by reflection because it
 * implements IProtocol and has the implicit public parameterless constructor. The ids come from
 * ScoutDevices and ScoutProtocols. Each descriptor, provider and serializer getter builds a new
 * instance on every read, so two reads never return the same object.
 */
using System;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.CoreProtocols.Teltonika;
using Scout.Plugins.Core.CoreProtocols.Teltonika.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;

namespace Scout.Plugins.Core.Protocols
{
    public class TeltonikaProtocolRegister : IProtocol
    {
        public Guid? DeviceId { get { return ScoutDevices.Teltonika; } }

        public Guid ProtocolId { get { return ScoutProtocols.Teltonika; } }

        public IDeviceTypeDescriptor DeviceTypeDescriptor { get { return new TeltonikaDeviceTypeDescriptor(); } }

        public IDeviceDataProtocolDescriptor ProtocolDescriptor { get { return new TeltonikaProtocolDescriptor(); } }

        public IDeviceTypeConfigurationProvider ConfigurationProvider { get { return new TeltonikaConfigurationProvider(); } }

        public IDeviceDataProtocolSerializer ProtocolSerializer { get { return new TeltonikaProtocolConfigurationSerializer(); } }

        public bool ForXlOnly { get { return true; } }
    }
}

/*
 * Registers the Adm device type and protocol through IProtocol. The device and protocol ids come
 * from the shared ScoutDevices and ScoutProtocols tables. Each read of the descriptor,
 * configuration provider or serializer property builds a new object, so callers never share an
 * instance through this register.
 */
using System;
using Scout.Plugins.Core.CoreProtocols.Adm;
using Scout.Plugins.Core.CoreProtocols.Adm.Serialization;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Protocols
{
    public class AdmProtocolRegister : IProtocol
    {
        public Guid? DeviceId => ScoutDevices.Adm;

        public Guid ProtocolId => ScoutProtocols.Adm;

        public IDeviceTypeDescriptor DeviceTypeDescriptor => new AdmDeviceTypeDescriptor();

        public IDeviceDataProtocolDescriptor ProtocolDescriptor => new AdmProtocolDescriptor();

        public IDeviceTypeConfigurationProvider ConfigurationProvider => new AdmConfigurationProvider();

        public IDeviceDataProtocolSerializer ProtocolSerializer => new AdmProtocolConfigurationSerializer();
        public bool ForXlOnly => false;
    }
}

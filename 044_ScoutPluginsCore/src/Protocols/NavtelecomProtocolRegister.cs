/*
 * Registers the Navtelecom device type and protocol through IProtocol. It takes both ids from the
 * shared ScoutDevices and ScoutProtocols tables and builds a new descriptor, configuration
 * provider or serializer each time one of those properties is read.
 */
using System;
using Scout.Plugins.Core.CoreProtocols.Navtelecom;
using Scout.Plugins.Core.CoreProtocols.Navtelecom.Serialization;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Protocols
{
    public class NavtelecomProtocolRegister : IProtocol
    {
        public Guid? DeviceId => ScoutDevices.Navtelecom;
        public Guid ProtocolId => ScoutProtocols.Navtelecom;
        public IDeviceTypeDescriptor DeviceTypeDescriptor => new NavtelecomDeviceTypeDescriptor();
        public IDeviceDataProtocolDescriptor ProtocolDescriptor => new NavtelecomProtocolDescriptor();
        public IDeviceTypeConfigurationProvider ConfigurationProvider => new NavtelecomConfigurationProvider();
        /// <summary>
        /// Each read of this property returns a separate serializer instance.
        /// </summary>
        public IDeviceDataProtocolSerializer ProtocolSerializer => new NavtelecomProtocolConfigurationSerializer();
        public bool ForXlOnly => false;
    }
}

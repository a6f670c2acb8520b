/*
 * Registers the Galileo device type and protocol through IProtocol. Both ids come from the shared
 * ScoutDevices and ScoutProtocols tables, and every descriptor, provider or serializer property
 * returns a new instance on each read.
 */
using System;
using Scout.Plugins.Core.CoreProtocols.Galileo;
using Scout.Plugins.Core.CoreProtocols.Galileo.Serialization;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Protocols
{
    public class GalileoProtocolRegister : IProtocol
    {
        public Guid? DeviceId => ScoutDevices.Galileo;
        /// <summary>
        /// Paired with DeviceId above, so both ids must name the same Galileo entry in their
        /// tables.
        /// </summary>
        public Guid ProtocolId => ScoutProtocols.Galileo;
        public IDeviceTypeDescriptor DeviceTypeDescriptor => new GalileoDeviceTypeDescriptor();
        public IDeviceDataProtocolDescriptor ProtocolDescriptor => new GalileoProtocolDescriptor();
        public IDeviceTypeConfigurationProvider ConfigurationProvider => new GalileoConfigurationProvider();
        public IDeviceDataProtocolSerializer ProtocolSerializer => new GalileoProtocolConfigurationSerializer();
        public bool ForXlOnly => false;
    }
}

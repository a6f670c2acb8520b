/*
 * Registers the ArusNavi device type and protocol through IProtocol. The device and protocol ids
 * come from the shared ScoutDevices and ScoutProtocols tables, and the descriptors, configuration
 * provider and serializer are created fresh on each property read.
 */
using System;
using Scout.Plugins.Core.CoreProtocols.ArusNavi;
using Scout.Plugins.Core.CoreProtocols.ArusNavi.Serialization;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;

namespace Scout.Plugins.Core.Protocols
{
    public class ArusNaviProtocolRegister : IProtocol
    {
        public Guid? DeviceId => ScoutDevices.ArusNavi;
        public Guid ProtocolId => ScoutProtocols.ArusNavi;
        public IDeviceTypeDescriptor DeviceTypeDescriptor => new ArusNaviDeviceTypeDescriptor();
        public IDeviceDataProtocolDescriptor ProtocolDescriptor => new ArusNaviProtocolDescriptor();
        public IDeviceTypeConfigurationProvider ConfigurationProvider => new ArusNaviConfigurationProvider();

        public IDeviceDataProtocolSerializer ProtocolSerializer => new ArusNaviProtocolConfigurationSerializer();
        /// <summary>
        /// False, so ArusNavi is offered outside XL as well, unlike the translation register, which
        /// returns true.
        /// </summary>
        public bool ForXlOnly => false;
    }
}

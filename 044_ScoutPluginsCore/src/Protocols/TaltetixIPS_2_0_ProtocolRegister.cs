using System;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0;
using Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Protocols
{
    /// <summary>
    /// Registers Taltetix IPS 2.0. The device and protocol ids come from the shared ScoutDevices and
    /// ScoutProtocols tables, so the pair must stay in step with those tables.
    /// </summary>
    public class TaltetixIPS_2_0_ProtocolRegister : IProtocol
    {
        public Guid? DeviceId => ScoutDevices.TaltetixIPS_2_0;

        public Guid ProtocolId => ScoutProtocols.TaltetixIPS_2_0;

        public IDeviceTypeDescriptor DeviceTypeDescriptor => new TaltetixIPS_2_0_DeviceTypeDescriptor();

        public IDeviceDataProtocolDescriptor ProtocolDescriptor => new TaltetixIPS_2_0_ProtocolDescriptor();

        public IDeviceTypeConfigurationProvider ConfigurationProvider => new TaltetixIPS_2_0_ConfigurationProvider();

        public IDeviceDataProtocolSerializer ProtocolSerializer => new TaltetixIPS_2_0_ProtocolConfigurationSerializer();
        public bool ForXlOnly => false;
    }
}

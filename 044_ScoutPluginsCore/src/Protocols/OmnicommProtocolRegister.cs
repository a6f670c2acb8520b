/*
 * Registers the Omnicomm device type and protocol through IProtocol. Both ids come from the shared
 * ScoutDevices and ScoutProtocols tables. A new descriptor, configuration provider or serializer
 * is built on every property read, and the protocol is not restricted to XL.
 */
using System;
using Scout.Plugins.Core.CoreProtocols.Omnicomm;
using Scout.Plugins.Core.CoreProtocols.Omnicomm.Serialization;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.ConfigurationProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Protocols
{
    public class OmnicommProtocolRegister : IProtocol
    {
        public Guid? DeviceId => ScoutDevices.Omnicomm;

        public Guid ProtocolId => ScoutProtocols.Omnicomm;

        public IDeviceTypeDescriptor DeviceTypeDescriptor => new OmnicommDeviceTypeDescriptor();

        /// <summary>
        /// Written with a full getter body, but it acts like the expression-bodied members: a new
        /// descriptor on every access.
        /// </summary>
        public IDeviceDataProtocolDescriptor ProtocolDescriptor
        {
            get { return new OmnicommProtocolDescriptor(); }
        }

        public IDeviceTypeConfigurationProvider ConfigurationProvider
        {
            get { return new OmnicommConfigurationProvider(); }
        }

        public IDeviceDataProtocolSerializer ProtocolSerializer => new OmnicommProtocolConfigurationSerializer();
        public bool ForXlOnly => false;
    }
}

/*
 * Registers the ScoutTranslation protocol with a null device id, so it is tied to no single device
 * type. It supplies both descriptors but neither a configuration provider nor a serializer, and it
 * is flagged as XL-only.
 */
using System;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.CoreProtocols.ScoutTranslation;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Protocols
{
    public class ScoutTranslationProtocolRegister : IProtocol
    {
        public Guid? DeviceId => null;

        public Guid ProtocolId => ScoutProtocols.ScoutTranslation;

        public IDeviceTypeDescriptor DeviceTypeDescriptor => new ScoutTranslationDeviceTypeDescriptor();

        public IDeviceDataProtocolDescriptor ProtocolDescriptor => new ScoutTranslationProtocolDescriptor();

        // Not used in site and xl.
        public IDeviceTypeConfigurationProvider ConfigurationProvider => null;

        /// <summary>
        /// Null, like the configuration provider, so any caller reaching this register must handle
        /// a missing serializer.
        /// </summary>
        public IDeviceDataProtocolSerializer ProtocolSerializer => null;
        public bool ForXlOnly => true;
    }
}

/*
 * Restores a Navtelecom configuration from a stream. Read hands the versioned, nullable read to
 * the stream; the switch picks a format by version byte; and version 1 is a single boolean.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Navtelecom.Serialization
{
    public class NavtelecomProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<NavtelecomProtocolConfiguration>(ReadProtocolConfigurationWithVersion);
        }

        private static NavtelecomProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream, byte version)
        {
            // Only version 1 is recognised; any other version byte reads back as null instead of
            // throwing.
            switch (version)
            {
                case 1:
                    return ReadProtocolConfigurationV1(stream);
                default:
                    return null;
            }
        }

        private static NavtelecomProtocolConfiguration ReadProtocolConfigurationV1(DeserializationStream stream)
        {
            // Reads exactly the one boolean the writer emits.
            return new NavtelecomProtocolConfiguration(stream.ReadBoolean());
        }
    }
}

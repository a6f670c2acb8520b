/*
 * Reads a Galileo protocol configuration from a deserialization stream through the nullable-class
 * wrapper, then reads two booleans: unregistered-terminal acceptance followed by log enabling.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;


namespace Scout.Plugins.Core.CoreProtocols.Galileo.Serialization
{
    public class GalileoProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadProtocolConfigurationWithVersion);
        }

        private static GalileoProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream)
        {
            return ReadProtocolConfiguration(stream);
        }

        private static GalileoProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream)
        {
            // The order must match the writer, which emits AcceptUnregisteredTerminals before
            // IsLogEnabled; swapping them would silently exchange the two settings.
            bool acceptUnregisteredTerminals = stream.ReadBoolean();
            bool isLogEnabled = stream.ReadBoolean();
            return new GalileoProtocolConfiguration(acceptUnregisteredTerminals, isLogEnabled);
        }
    }
}

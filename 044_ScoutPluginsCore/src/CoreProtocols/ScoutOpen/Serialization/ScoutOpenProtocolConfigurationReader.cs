/*
 * Restores a ScoutOpen protocol configuration from a stream as the counterpart of the writer. Read
 * passes a callback to the stream's versioned nullable-class reading. The callback checks the
 * version against the writer's constant and then reads one boolean.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutOpen.Serialization
{
    public class ScoutOpenProtocolConfigurationReader : Scout.Infrastructure.Serialization.ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<ScoutOpenProtocolConfiguration>(ReadProtocolConfigurationWithVersion);
        }
        
        private static ScoutOpenProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream, byte version)
        {
            // Only the version equal to WriterVersion is understood. For any other version the
            // callback returns null instead of reading any field.
            if (version == ScoutOpenProtocolConfigurationWriter.WriterVersion)
                return ReadProtocolConfigurationV1(stream);

            return null;
        }
        
        private static ScoutOpenProtocolConfiguration ReadProtocolConfigurationV1(DeserializationStream stream)
        {
            // This is the single boolean the writer stores, taken from the same position.
            var acceptUnregisteredTerminals = stream.ReadBoolean();

            return new ScoutOpenProtocolConfiguration(acceptUnregisteredTerminals);
        }
    }
}

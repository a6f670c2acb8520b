/*
 * Writes a Navtelecom configuration through the stream's nullable, versioned write, tagged with
 * version 1. The payload is the AcceptUnregisteredTerminals flag alone.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Navtelecom.Serialization
{
    public class NavtelecomProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        /// <summary>
        /// Must match a case in the reader's version switch, since the reader returns null for any
        /// other version.
        /// </summary>
        private const byte WriterVersion = 1;

        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            var protocolConfiguration = data as NavtelecomProtocolConfiguration;
            // Any other configuration type, or null, is written as a null marker.
            stream.WriteNullableClassWithVersion(protocolConfiguration, WriterVersion, WriteProtocolConfiguration);
        }

        private static void WriteProtocolConfiguration(SerializationStream stream, NavtelecomProtocolConfiguration data)
        {
            stream.Write(data.AcceptUnregisteredTerminals);
        }
    }
}

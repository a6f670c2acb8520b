/*
 * Writes a ScoutOpen protocol configuration to a stream in the versioned nullable layout the
 * reader expects. The layout is tagged with WriterVersion and followed by the accept-unregistered
 * flag as one boolean.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutOpen.Serialization
{
    public class ScoutOpenProtocolConfigurationWriter : Scout.Infrastructure.Serialization.ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        /// <summary>
        /// The reader compares incoming data against this value. A layout change needs a new value
        /// here and a matching branch in the reader's version check.
        /// </summary>
        internal const byte WriterVersion = 1;

        /// <summary>
        /// Data of any other configuration type, or null, writes only a null
        /// marker.
        /// </summary>
        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            var protocolConfiguration = data as ScoutOpenProtocolConfiguration;

            stream.WriteNullableClassWithVersion(protocolConfiguration, WriterVersion, WriteProtocolConfiguration);
        }

        private static void WriteProtocolConfiguration(SerializationStream stream, ScoutOpenProtocolConfiguration data)
        {
            // The flag is the only field written, which matches the reader's single ReadBoolean.
            stream.Write(data.AcceptUnregisteredTerminals);
        }
    }
}

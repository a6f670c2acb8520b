/*
 * Writes an EGTS configuration as a version byte of 2, then the attempts count byte, then the log
 * flag, which is the exact layout the reader's version 2 branch consumes.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Egts.Serialization
{
    internal class EgtsProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        private const byte Version = 2;

        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            // A configuration of another type becomes null under the as-cast before it reaches the
            // wrapper.
            stream.WriteNullableClass(data as EgtsProtocolConfiguration, ReadProtocolConfiguration);
        }

        private void ReadProtocolConfiguration(SerializationStream stream, EgtsProtocolConfiguration data)
        {
            stream.Write(Version);
            stream.Write(data.AttempsCount);
            stream.Write(data.IsLogEnabled);
        }
    }
}

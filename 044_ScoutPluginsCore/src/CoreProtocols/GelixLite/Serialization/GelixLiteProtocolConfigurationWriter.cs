/*
 * Writes a GelixLite configuration as a single boolean inside the nullable wrapper, matching the
 * reader's one ReadBoolean. A configuration of another type becomes null under the as-cast.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.GelixLite.Serialization
{
    internal class GelixLiteProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            stream.WriteNullableClass(data as GelixLiteProtocolConfiguration, ReadProtocolConfiguration);
        }

        private void ReadProtocolConfiguration(SerializationStream stream, GelixLiteProtocolConfiguration data)
        {
            stream.Write(data.UsePointsSpeedAlgorithm);
        }
    }
}

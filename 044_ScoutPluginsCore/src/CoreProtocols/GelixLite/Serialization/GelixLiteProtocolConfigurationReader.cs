/*
 * Reads a GelixLite configuration whose body is one boolean with no version byte. Any change to
 * the writer's layout breaks existing streams unless the reader changes with it.
 */
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreProtocols.GelixLite.Serialization
{
    internal class GelixLiteProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadProtocolConfiguration);
        }

        private static GelixLiteProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream)
        {
            var usePointsSpeedAlgorithm = stream.ReadBoolean();
            return new GelixLiteProtocolConfiguration
            {
                UsePointsSpeedAlgorithm = usePointsSpeedAlgorithm
            };
        }
    }
}

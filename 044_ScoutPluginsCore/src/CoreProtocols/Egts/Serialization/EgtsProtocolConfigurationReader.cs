/*
 * Rebuilds an EGTS protocol configuration from a stream: ReadNullableClass handles the outer
 * wrapper, and ReadProtocolConfiguration reads the body, which starts with a version byte that
 * picks the layout.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Egts.Serialization
{
    internal class EgtsProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadProtocolConfiguration);
        }

        private static EgtsProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream)
        {
            var version = stream.ReadByte();
            // Version 1 holds only the attempts count byte, so IsLogEnabled keeps the constructor
            // default of false.
            if (version == 1)
            {
                var attempsCount = stream.ReadByte();
                return new EgtsProtocolConfiguration
                {
                    AttempsCount = attempsCount
                };
            }

            if (version == 2)
            {
                var attempsCount = stream.ReadByte();
                var isLogEnabled = stream.ReadBoolean();
                return new EgtsProtocolConfiguration
                {
                    AttempsCount = attempsCount,
                    IsLogEnabled = isLogEnabled
                };
            }

            // A version byte other than 1 or 2 throws instead of returning a default
            // configuration.
            throw new System.Runtime.Serialization.SerializationException();
        }
    }
}

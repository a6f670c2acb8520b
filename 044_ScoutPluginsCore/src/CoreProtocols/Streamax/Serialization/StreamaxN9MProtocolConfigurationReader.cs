/*
 * Restores a StreamaxN9MProtocolConfiguration from a deserialization stream: Read hands the work
 * to ReadNullableClass, which calls ReadProtocolConfiguration to build the object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Streamax.Serialization
{
    public class StreamaxN9MProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        #region Implementation of ICustomReader<out T>

        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadProtocolConfiguration);
        }

        private static StreamaxN9MProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream)
        {
            // Reads exactly one boolean, matching the single Write in
            // StreamaxN9MProtocolConfigurationWriter, so a new field must be added to both in the
            // same order.
            var transmitMode = stream.ReadBoolean();
            
            return new StreamaxN9MProtocolConfiguration{ TransmitMode = transmitMode };
        }

        #endregion
    }
}

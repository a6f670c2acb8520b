/*
 * Writes a protocol configuration through WriteNullableClass, converting it with as, so a
 * configuration of any other type is passed on as null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Streamax.Serialization
{
    public class StreamaxN9MProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        #region Implementation of ICustomWriter<in T>

        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            stream.WriteNullableClass(data as StreamaxN9MProtocolConfiguration, ReadProtocolConfiguration);
        }

        /// <summary>
        /// Emits TransmitMode as the whole payload; the reader takes it back with ReadBoolean, so
        /// the two methods must stay in step.
        /// </summary>
        private void ReadProtocolConfiguration(SerializationStream stream, StreamaxN9MProtocolConfiguration data)
        {
            stream.Write(data.TransmitMode);
        }

        #endregion
    }
}

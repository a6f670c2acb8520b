/*
 * Pairs the Streamax reader and writer behind IDeviceDataProtocolSerializer, so callers get both
 * halves of one wire format from one object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Streamax.Serialization
{
    public class StreamaxN9MProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        /// <summary>
        /// One reader and one writer are created per serializer, and the same instances are
        /// returned on every call; neither class has fields, so sharing them shares no state.
        /// </summary>
        private readonly StreamaxN9MProtocolConfigurationReader _reader = new StreamaxN9MProtocolConfigurationReader();

        private readonly StreamaxN9MProtocolConfigurationWriter _writer = new StreamaxN9MProtocolConfigurationWriter();

        #region Implementation of IDeviceDataProtocolSerializer

        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }

        #endregion
    }
}

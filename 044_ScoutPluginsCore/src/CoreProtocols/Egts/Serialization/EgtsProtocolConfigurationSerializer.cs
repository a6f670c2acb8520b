/*
 * Exposes the EGTS configuration reader and writer through IDeviceDataProtocolSerializer. Each is
 * created once with the serializer and the same instance is returned on every call, so the two
 * must agree on the byte layout.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Egts.Serialization
{
    public class EgtsProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }

        private readonly EgtsProtocolConfigurationReader _reader = new EgtsProtocolConfigurationReader();
        private readonly EgtsProtocolConfigurationWriter _writer = new EgtsProtocolConfigurationWriter();
    }
}

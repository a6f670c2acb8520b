/*
 * Pairs the GelixLite configuration reader and writer under IDeviceDataProtocolSerializer,
 * returning the same instance of each, created with the serializer, on every GetReader and
 * GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.GelixLite.Serialization
{
    public class GelixLiteProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }

        private readonly GelixLiteProtocolConfigurationReader _reader = new GelixLiteProtocolConfigurationReader();
        private readonly GelixLiteProtocolConfigurationWriter _writer = new GelixLiteProtocolConfigurationWriter();
    }
}

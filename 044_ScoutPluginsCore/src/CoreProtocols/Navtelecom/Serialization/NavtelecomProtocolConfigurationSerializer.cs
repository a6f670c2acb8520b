/*
 * Pairs the Navtelecom configuration reader and writer behind one serializer. Each serializer
 * instance creates one of each at construction and returns those same instances on every GetReader
 * or GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Navtelecom.Serialization
{
    public class NavtelecomProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        private readonly NavtelecomProtocolConfigurationReader _reader = new NavtelecomProtocolConfigurationReader();
        private readonly NavtelecomProtocolConfigurationWriter _writer = new NavtelecomProtocolConfigurationWriter();

        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }
    }
}

/*
 * Exposes the ScoutData configuration reader and writer through IDeviceDataProtocolSerializer,
 * creating each once with the serializer and returning that same instance on every GetReader or
 * GetWriter call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutData.Serialization
{
    public class ScoutDataProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }

        private readonly ScoutDataProtocolConfigurationReader _reader = new ScoutDataProtocolConfigurationReader();
        private readonly ScoutDataProtocolConfigurationWriter _writer = new ScoutDataProtocolConfigurationWriter();
    }
}

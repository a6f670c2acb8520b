/*
 * Pairs the ScoutOpen configuration reader and writer behind the protocol serializer interface.
 * Each serializer creates one reader and one writer and returns those same instances on every
 * call, so all callers share them. Neither class keeps instance fields.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutOpen.Serialization
{
    public class ScoutOpenProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        readonly ScoutOpenProtocolConfigurationReader _reader = new ScoutOpenProtocolConfigurationReader();
        readonly ScoutOpenProtocolConfigurationWriter _writer = new ScoutOpenProtocolConfigurationWriter();

        public Scout.Infrastructure.Serialization.ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public Scout.Infrastructure.Serialization.ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }
    }
}

/*
 * Pairs one Galileo configuration reader with its writer, so both directions use the same field
 * order. Each instance creates them once and returns the same objects on every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;


namespace Scout.Plugins.Core.CoreProtocols.Galileo.Serialization
{
    public class GalileoProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }

        private readonly GalileoProtocolConfigurationReader _reader = new GalileoProtocolConfigurationReader();
        private readonly GalileoProtocolConfigurationWriter _writer = new GalileoProtocolConfigurationWriter();
    }
}

/*
 * Pairs the TaltetixIPS 2.0 configuration reader and writer behind the protocol serializer
 * interface. One instance of each is created per serializer and returned on every call, so all
 * callers share the same reader and writer.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0.Serialization
{
    public class TaltetixIPS_2_0_ProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        readonly TaltetixIPS_2_0_ProtocolConfigurationReader _reader = new TaltetixIPS_2_0_ProtocolConfigurationReader();
        readonly TaltetixIPS_2_0_ProtocolConfigurationWriter _writer = new TaltetixIPS_2_0_ProtocolConfigurationWriter();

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

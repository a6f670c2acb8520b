/*
 * Exposes the Scout Beacon configuration reader and writer through IDeviceDataProtocolSerializer.
 * Both are created once per serializer, and the same instances are returned on every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutBeacon.Serialization
{
    public class ScoutBeaconProtocolConfigurationSerializer : IDeviceDataProtocolSerializer
    {
        public ICustomReader<IDeviceDataProtocolConfiguration> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter()
        {
            return _writer;
        }

        private readonly ScoutBeaconProtocolConfigurationReader _reader = new ScoutBeaconProtocolConfigurationReader();
        private readonly ScoutBeaconProtocolConfigurationWriter _writer = new ScoutBeaconProtocolConfigurationWriter();
    }
}

/*
 * Reads a Scout Beacon configuration through ReadNullableClassWithVersion, which passes the stored
 * version byte to ReadProtocolConfigurationWithVersion so it can choose the layout.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutBeacon.Serialization
{
    public class ScoutBeaconProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadProtocolConfigurationWithVersion);
        }

        private ScoutBeaconProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadProtocolConfigurationV1(stream);

            // An unknown version yields null instead of throwing, unlike the EGTS reader.
            return null;
        }

        private static ScoutBeaconProtocolConfiguration ReadProtocolConfigurationV1(DeserializationStream stream)
        {
            // Version 1 holds one string, matching the writer's single Write of LbsApiKey.
            var lbsApiKey = stream.ReadString();
            return new ScoutBeaconProtocolConfiguration {LbsApiKey = lbsApiKey};
        }
    }
}

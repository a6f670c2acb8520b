/*
 * Holds the Scout Beacon LBS API key, which starts as an empty string rather than null.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutBeacon
{
    public class ScoutBeaconProtocolConfiguration : IDeviceDataProtocolConfiguration
    {
        public ScoutBeaconProtocolConfiguration()
        {
            LbsApiKey = string.Empty;
        }

        public string LbsApiKey { get; set; }
    }
}

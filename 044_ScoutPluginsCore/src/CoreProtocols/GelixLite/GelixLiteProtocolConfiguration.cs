/*
 * Holds the single GelixLite setting, UsePointsSpeedAlgorithm, which is true on a new instance
 * until a reader or caller overwrites it.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.GelixLite
{
    public class GelixLiteProtocolConfiguration : IDeviceDataProtocolConfiguration
    {
        public GelixLiteProtocolConfiguration()
        {
            UsePointsSpeedAlgorithm = true;
        }

        public bool UsePointsSpeedAlgorithm { get; set; }
    }
}

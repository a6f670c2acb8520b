/*
 * Describes the Scout Beacon protocol; Name, Title and Description all return the same fixed
 * string "Scout Beacon".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutBeacon
{
    public class ScoutBeaconProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "Scout Beacon"; }
        }

        public string Title
        {
            get { return "Scout Beacon"; }
        }

        public string Description
        {
            get { return "Scout Beacon"; }
        }
    }
}

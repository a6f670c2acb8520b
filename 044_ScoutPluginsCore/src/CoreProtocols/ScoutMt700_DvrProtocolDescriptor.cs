/*
 * Describes the Scout MT-700 DVR protocol; Name, Title and Description all return the same fixed
 * string "Scout MT-700 DVR".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class ScoutMt700_DvrProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "Scout MT-700 DVR"; }
        }

        public string Title
        {
            get { return "Scout MT-700 DVR"; }
        }

        public string Description
        {
            get { return "Scout MT-700 DVR"; }
        }
    }
}

/*
 * Describes the Scout MT-600 protocol; Name, Title and Description all return the same fixed
 * string "Scout MT-600".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class ScoutMt600ProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "Scout MT-600"; }
        }

        public string Title
        {
            get { return "Scout MT-600"; }
        }

        public string Description
        {
            get { return "Scout MT-600"; }
        }
    }
}

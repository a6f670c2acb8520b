/*
 * Describes the Scout MT-500 protocol; Name, Title and Description all return the same fixed
 * string "Scout MT-500".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class ScoutMt500ProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "Scout MT-500"; }
        }

        public string Title
        {
            get { return "Scout MT-500"; }
        }

        public string Description
        {
            get { return "Scout MT-500"; }
        }
    }
}

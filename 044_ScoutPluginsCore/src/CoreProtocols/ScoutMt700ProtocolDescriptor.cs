/*
 * Describes the Scout MT-700 protocol; Name, Title and Description all return the same fixed
 * string "Scout MT-700".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class ScoutMt700ProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "Scout MT-700"; }
        }

        public string Title
        {
            get { return "Scout MT-700"; }
        }

        public string Description
        {
            get { return "Scout MT-700"; }
        }
    }
}

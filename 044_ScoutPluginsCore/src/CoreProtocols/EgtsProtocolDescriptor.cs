/*
 * Describes the EGTS protocol; Name, Title and Description all return the same fixed string
 * "EGTS".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class EgtsProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "EGTS"; }
        }

        public string Title
        {
            get { return "EGTS"; }
        }

        public string Description
        {
            get { return "EGTS"; }
        }
    }
}

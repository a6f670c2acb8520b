/*
 * Describes the GelixLite protocol, returning the fixed string "GelixLite" for Name, Title and
 * Description alike.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class GelixLiteProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "GelixLite"; }
        }

        public string Title
        {
            get { return "GelixLite"; }
        }

        public string Description
        {
            get { return "GelixLite"; }
        }
    }
}

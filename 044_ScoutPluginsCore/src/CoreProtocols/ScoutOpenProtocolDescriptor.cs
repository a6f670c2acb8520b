/*
 * Describes the ScoutOpen protocol, returning the fixed string "ScoutOpen" for Name, Title and
 * Description alike.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    public class ScoutOpenProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "ScoutOpen"; }
        }

        public string Title
        {
            get { return "ScoutOpen"; }
        }

        public string Description
        {
            get { return "ScoutOpen"; }
        }
    }
}

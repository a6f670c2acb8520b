/*
 * Describes the ScoutData protocol; Name, Title and Description all return the same fixed string
 * "ScoutData".
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutData
{
    public class ScoutDataProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "ScoutData"; }
        }

        public string Title
        {
            get { return "ScoutData"; }
        }

        public string Description
        {
            get { return "ScoutData"; }
        }
    }
}

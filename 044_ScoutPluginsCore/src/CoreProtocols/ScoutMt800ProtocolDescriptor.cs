/*
 * Identifies one device data protocol through three constant getters. Name, Title and Description
 * all return the same string, so none of them tells the others apart.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols
{
    /// <summary>
    /// Scout Mt800 protocol descriptor.
    /// </summary>
    public class ScoutMt800ProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "ScoutData PRO"; }
        }

        public string Title
        {
            get { return "ScoutData PRO"; }
        }

        public string Description
        {
            get { return "ScoutData PRO"; }
        }
    }
}

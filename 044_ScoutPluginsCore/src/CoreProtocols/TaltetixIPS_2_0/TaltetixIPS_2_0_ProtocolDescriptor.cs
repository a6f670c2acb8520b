/*
 * Identifies the TaltetixIPS 2.0 device data protocol through three constant getters. Name, Title
 * and Description all return the same string.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0
{
    /// <summary>
    /// Taltetix protocol descriptor.
    /// </summary>
    public class TaltetixIPS_2_0_ProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        public string Name
        {
            get { return "TaltetixIPS 2.0"; }
        }

        public string Title
        {
            get { return "TaltetixIPS 2.0"; }
        }

        public string Description
        {
            get { return "TaltetixIPS 2.0"; }
        }
    }
}

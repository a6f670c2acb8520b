/*
 * Describes the AT-100 data protocol through IDeviceDataProtocolDescriptor, returning "Scout
 * AT-100" for Name, Title and Description, the same strings as the AT-100 device-type descriptor.
 */
namespace Scout.Plugins.Core.CoreProtocols.ScoutAt100
{
    public class ScoutAt100ProtocolDescriptor : Scout.Plugins.Core.Devices.Protocols.IDeviceDataProtocolDescriptor
    {
        #region IDeviceDataProtocolDescriptor Members

        public string Name
        {
            get { return "Scout AT-100"; }
        }

        public string Title
        {
            get { return "Scout AT-100"; }
        }

        public string Description
        {
            get { return "Scout AT-100"; }
        }

        #endregion
    }
}

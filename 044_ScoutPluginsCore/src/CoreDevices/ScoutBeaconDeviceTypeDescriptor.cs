/*
 * Describes the beacon device type, returning "Scout Beacon" for Name, Title and Description.
 * ScoutDevices.Register binds it to the ScoutBeacon key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutBeaconDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout Beacon"; }
        }

        public string Title
        {
            get { return "Scout Beacon"; }
        }

        public string Description
        {
            get { return "Scout Beacon"; }
        }

        #endregion
    }
}

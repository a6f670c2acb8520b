/*
 * Describes the AT-100 device type, returning "Scout AT-100" for Name, Title and Description.
 * ScoutDevices.Register binds it to the ScoutAt100 key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutAt100DeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region DeviceTypeDescriptor Members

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

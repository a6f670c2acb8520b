/*
 * Describes the navigator device type, returning "Scout Navigator" for Name, Title and
 * Description. ScoutDevices.Register binds it to the ScoutNavigator key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutNavigatorDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout Navigator"; }
        }

        public string Title
        {
            get { return "Scout Navigator"; }
        }

        public string Description
        {
            get { return "Scout Navigator"; }
        }

        #endregion
    }
}

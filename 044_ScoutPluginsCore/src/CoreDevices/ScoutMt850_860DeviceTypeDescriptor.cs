/*
 * Describes the MT-850/860 device type, returning "Scout MT-850/860" for Name, Title and
 * Description. ScoutDevices.Register binds it to the ScoutMt850_860 key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutMt850_860DeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region DeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout MT-850/860"; }
        }

        public string Title
        {
            get { return "Scout MT-850/860"; }
        }

        public string Description
        {
            get { return "Scout MT-850/860"; }
        }

        #endregion
    }
}

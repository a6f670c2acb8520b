/*
 * Describes the MT-500 device type, returning "Scout MT-500 Series" for Name, Title and
 * Description. ScoutDevices.Register binds it to the ScoutMt500 key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutMt500DeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout MT-500 Series"; }
        }

        public string Title
        {
            get { return "Scout MT-500 Series"; }
        }

        public string Description
        {
            get { return "Scout MT-500 Series"; }
        }

        #endregion
    }
}

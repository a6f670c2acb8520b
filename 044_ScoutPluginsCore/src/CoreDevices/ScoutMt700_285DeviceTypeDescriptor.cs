/*
 * Describes the MT-700 285 device type, returning "Scout MT-700 285" for Name, Title and
 * Description. ScoutDevices.Register binds it to the ScoutMt700_285 key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutMt700_285DeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout MT-700 285"; }
        }

        public string Title
        {
            get { return "Scout MT-700 285"; }
        }

        public string Description
        {
            get { return "Scout MT-700 285"; }
        }

        #endregion
    }
}

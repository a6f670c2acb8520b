/*
 * Describes the MT-600 device type, returning "Scout MT-600" for Name, Title and Description.
 * ScoutDevices.Register binds it to the ScoutMt600 key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutMt600DeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout MT-600"; }
        }

        public string Title
        {
            get { return "Scout MT-600"; }
        }

        public string Description
        {
            get { return "Scout MT-600"; }
        }

        #endregion
    }
}

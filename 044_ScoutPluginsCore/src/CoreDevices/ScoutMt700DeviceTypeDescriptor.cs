/*
 * Describes the MT-700 device type, returning "Scout MT-700" for Name, Title and Description.
 * ScoutDevices.Register binds it to the ScoutMt700 key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutMt700DeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout MT-700"; }
        }

        public string Title
        {
            get { return "Scout MT-700"; }
        }

        public string Description
        {
            get { return "Scout MT-700"; }
        }

        #endregion
    }
}

/*
 * Describes the MT-700 DVR device type, returning "Scout MT-700 DVR" for Name, Title and
 * Description. ScoutDevices.Register binds it to the ScoutMt700_Dvr key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutMt700_DvrDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout MT-700 DVR"; }
        }

        public string Title
        {
            get { return "Scout MT-700 DVR"; }
        }

        public string Description
        {
            get { return "Scout MT-700 DVR"; }
        }

        #endregion
    }
}

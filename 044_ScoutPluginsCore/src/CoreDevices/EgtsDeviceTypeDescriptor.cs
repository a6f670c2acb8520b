/*
 * Describes the Egts device type. Name returns "EGTS", and Title and Description both return "EGTS
 * (Ядро)". ScoutDevices.Register binds it to the Egts key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class EgtsDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region DeviceTypeDescriptor Members

        public string Name
        {
            get { return "EGTS"; }
        }

        public string Title
        {
            get { return "EGTS (Ядро)"; }
        }

        public string Description
        {
            get { return "EGTS (Ядро)"; }
        }

        #endregion
    }
}

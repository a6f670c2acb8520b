/*
 * Describes the GelixLite device type, returning "GelixLite" for Name, Title and Description.
 * ScoutDevices.Register binds it to the GelixLite key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class GelixLiteDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region DeviceTypeDescriptor Members

        public string Name
        {
            get { return "GelixLite"; }
        }

        public string Title
        {
            get { return "GelixLite"; }
        }

        public string Description
        {
            get { return "GelixLite"; }
        }

        #endregion
    }
}

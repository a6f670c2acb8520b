/*
 * Describes the ScoutOpen device type. Name returns "ScoutOpen", and Title and Description both
 * return "ScoutOpen (Ядро)". ScoutDevices.Register binds it to the ScoutOpen key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutOpenDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "ScoutOpen"; }
        }

        public string Title
        {
            get { return "ScoutOpen (Ядро)"; }
        }

        public string Description
        {
            get { return "ScoutOpen (Ядро)"; }
        }

        #endregion
    }
}

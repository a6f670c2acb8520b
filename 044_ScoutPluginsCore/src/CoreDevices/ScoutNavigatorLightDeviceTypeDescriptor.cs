/*
 * Describes the light navigator device type, returning "Scout Navigator Light" for Name, Title and
 * Description. ScoutDevices.Register binds it to the ScoutNavigatorLight key.
 */
namespace Scout.Plugins.Core.CoreDevices
{
    public class ScoutNavigatorLightDeviceTypeDescriptor : Scout.Plugins.Core.Devices.IDeviceTypeDescriptor
    {
        #region IDeviceTypeDescriptor Members

        public string Name
        {
            get { return "Scout Navigator Light"; }
        }

        public string Title
        {
            get { return "Scout Navigator Light"; }
        }

        public string Description
        {
            get { return "Scout Navigator Light"; }
        }

        #endregion
    }
}

/*
 * Describes one device type through IDeviceTypeDescriptor with three fixed strings and no state.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    public class IotArnaviDeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        #region Implementation of IDeviceTypeDescriptor

        /// <summary>
        /// Name uses the underscore form, while Title and Description share one display label.
        /// </summary>
        public string Name { get { return "Iot_Arnavi"; } }

        public string Title { get { return "Arnavi  (IoT)"; } }

        public string Description { get { return "Arnavi  (IoT)"; } }

        #endregion
    }
}

/*
 * Describes one device type through IDeviceTypeDescriptor with three fixed strings and no state.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    public class IotTeltonikaDeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        #region Implementation of IDeviceTypeDescriptor

        /// <summary>
        /// Name uses the underscore form, while Title and Description share one display label.
        /// </summary>
        public string Name { get { return "Iot_Teltonika"; } }

        public string Title { get { return "Teltonika (IoT)"; } }

        public string Description { get { return "Teltonika (IoT)"; } }

        #endregion
    }
}

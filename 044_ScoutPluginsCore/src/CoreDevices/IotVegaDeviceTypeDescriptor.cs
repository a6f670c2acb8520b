/*
 * Describes one device type through IDeviceTypeDescriptor with three fixed strings and no state.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    public class IotVegaDeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        #region Implementation of IDeviceTypeDescriptor

        /// <summary>
        /// Name uses the underscore form, while Title and Description share one label.
        /// </summary>
        public string Name { get { return "Iot_Vega"; } }

        public string Title { get { return "Vega (IoT)"; } }

        public string Description { get { return "Vega (IoT)"; } }

        #endregion
    }
}

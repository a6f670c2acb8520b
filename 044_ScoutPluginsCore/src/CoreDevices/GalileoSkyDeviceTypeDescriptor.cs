/*
 * Describes one device type to code that works through IDeviceTypeDescriptor, using fixed strings
 * and holding no state.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    public class GalileoSkyDeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        // GalileoSky устройство поддерживается ядром

        #region Implementation of IDeviceTypeDescriptor

        public string Name { get { return "GalileoSky"; } }

        /// <summary>
        /// Title and Description return the same label, which differs from Name.
        /// </summary>
        public string Title { get { return "GalileoSky (Ядро)"; } }

        public string Description { get { return "GalileoSky (Ядро)"; } }

        #endregion
    }
}

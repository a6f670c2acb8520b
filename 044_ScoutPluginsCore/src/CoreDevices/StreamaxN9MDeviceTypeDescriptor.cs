/*
 * Describes one device type through IDeviceTypeDescriptor with fixed strings and no state.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    public class StreamaxN9MDeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        #region Implementation of IDeviceTypeDescriptor

        /// <summary>
        /// All three properties return one string, the same one StreamaxN9MProtocolDescriptor uses
        /// as its Name.
        /// </summary>
        public string Name { get { return "Streamax N9M"; } }

        public string Title { get { return "Streamax N9M"; } }

        public string Description { get { return "Streamax N9M"; } }

        #endregion
    }
}

/*
 * Names the data protocol through IDeviceDataProtocolDescriptor; Name, Title and Description all
 * return the string StreamaxN9MDeviceTypeDescriptor also uses as its Name.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Streamax
{
    public class StreamaxN9MProtocolDescriptor : IDeviceDataProtocolDescriptor
    {
        #region Implementation of IDeviceDataProtocolDescriptor

        public string Name { get { return "Streamax N9M"; } }

        public string Title { get { return "Streamax N9M"; } }

        public string Description { get { return "Streamax N9M"; } }

		#endregion
	}
}

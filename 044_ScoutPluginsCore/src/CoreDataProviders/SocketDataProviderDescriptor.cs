/*
 * Describes the socket data provider to the host; name, title and description all return the same
 * fixed text.
 */
using Scout.Plugins.Core.Devices.DataProviders;

namespace Scout.Plugins.Core.CoreDataProviders
{
    public class SocketDataProviderDescriptor : IDeviceDataProviderDescriptor
    {
        public string Name
        {
            get { return "TCP"; }
        }

        public string Title
        {
            get { return "TCP"; }
        }

        public string Description
        {
            get { return "TCP"; }
        }
    }
}

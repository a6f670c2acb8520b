/*
 * Describes the Omnicomm device type with constant strings; Name is Omnicomm, and Title and
 * Description are identical, each adding the "(Ядро)" suffix to it.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
    public class OmnicommDeviceTypeDescriptor : IDeviceTypeDescriptor
    {
        public string Name
        {
            get { return "Omnicomm"; }
        }

        public string Title
        {
            get { return "Omnicomm (Ядро)"; }
        }

        public string Description
        {
            get { return "Omnicomm (Ядро)"; }
        }
    }
}

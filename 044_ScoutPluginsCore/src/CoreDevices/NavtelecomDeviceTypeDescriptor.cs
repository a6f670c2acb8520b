/*
 * Describes the Navtelecom device type with constant strings; Title and Description are the Name
 * followed by the "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class NavtelecomDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "Navtelecom"; }
		}

		public string Title
		{
			get { return "Navtelecom (Ядро)"; }
		}

		public string Description
		{
			get { return "Navtelecom (Ядро)"; }
		}
	}
}

/*
 * Describes the Teltonika device type with constant strings; Title and Description are the Name
 * followed by the "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class TeltonikaDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "Teltonika"; }
		}

		public string Title
		{
			get { return "Teltonika (Ядро)"; }
		}

		public string Description
		{
			get { return "Teltonika (Ядро)"; }
		}
	}
}

/*
 * Describes the ArusNavi device type with constant strings; Title and Description are the Name
 * followed by the "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class ArusNaviDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "ArusNavi"; }
		}

		public string Title
		{
			get { return "ArusNavi (Ядро)"; }
		}

		public string Description
		{
			get { return "ArusNavi (Ядро)"; }
		}
	}
}

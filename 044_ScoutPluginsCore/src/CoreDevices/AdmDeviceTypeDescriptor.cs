/*
 * Describes the ADM device type with fixed strings: Name is ADM, and Title and Description both
 * add the "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class AdmDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "ADM"; }
		}

		public string Title
		{
			get { return "ADM (Ядро)"; }
		}

		public string Description
		{
			get { return "ADM (Ядро)"; }
		}
	}
}

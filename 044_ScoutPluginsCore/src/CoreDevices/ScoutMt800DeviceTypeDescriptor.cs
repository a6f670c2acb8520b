/*
 * Describes the Scout MT-800/810 device type; Name, Title and Description all return the same
 * string, with no "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class ScoutMt800DeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "Scout MT-800/810"; }
		}

		public string Title
		{
			get { return "Scout MT-800/810"; }
		}

		public string Description
		{
			get { return "Scout MT-800/810"; }
		}
	}
}

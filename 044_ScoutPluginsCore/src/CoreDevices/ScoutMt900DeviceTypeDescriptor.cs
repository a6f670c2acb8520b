/*
 * Describes the Scout MT-900 device type; Name, Title and Description all return one string
 * without a "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class ScoutMt900DeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "Scout MT-900"; }
		}

		public string Title
		{
			get { return "Scout MT-900"; }
		}

		public string Description
		{
			get { return "Scout MT-900"; }
		}
	}
}

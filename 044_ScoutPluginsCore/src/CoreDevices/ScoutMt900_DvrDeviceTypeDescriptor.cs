/*
 * Describes the Scout MT-900 DVR device type; Name, Title and Description all return the same
 * string, with no "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class ScoutMt900_DvrDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "Scout MT-900 DVR"; }
		}

		public string Title
		{
			get { return "Scout MT-900 DVR"; }
		}

		public string Description
		{
			get { return "Scout MT-900 DVR"; }
		}
	}
}

/*
 * Describes the Galileo device type with constant strings; Title and Description are the Name
 * followed by the "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class GalileoDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "Galileo"; }
		}

		public string Title
		{
			get { return "Galileo (Ядро)"; }
		}

		public string Description
		{
			get { return "Galileo (Ядро)"; }
		}
	}
}

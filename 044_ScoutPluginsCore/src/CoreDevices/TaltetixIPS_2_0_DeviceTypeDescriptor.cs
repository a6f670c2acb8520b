using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	/// <summary>
	/// The TaltetixIPS 2.0 device type; the version is part of the Name string.
	/// </summary>
	public class TaltetixIPS_2_0_DeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Name
		{
			get { return "TaltetixIPS 2.0"; }
		}

		public string Title
		{
			get { return "TaltetixIPS 2.0 (Ядро)"; }
		}

		public string Description
		{
			get { return "TaltetixIPS 2.0 (Ядро)"; }
		}
	}
}

/*
 * Identifies the ADM data protocol; Name, Title and Description all return the fixed string ADM.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Adm
{
	public class AdmProtocolDescriptor : IDeviceDataProtocolDescriptor
	{
		public string Name
		{
			get { return "ADM"; }
		}

		public string Title
		{
			get { return "ADM"; }
		}

		public string Description
		{
			get { return "ADM"; }
		}
	}
}

/*
 * Identifies the ArusNavi protocol; name, title and description all return the same fixed string.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ArusNavi
{
	public class ArusNaviProtocolDescriptor : IDeviceDataProtocolDescriptor
	{
		public string Name { get { return "ArusNavi"; } }
		public string Title { get { return "ArusNavi"; } }
		public string Description { get { return "ArusNavi"; } }
	}
}

/*
 * Holds a free-form string as the demo protocol's configuration; IsFilteringByAllDb always answers
 * false for it.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.Client.TerminalGateway.Demo.Protocols {
	public class DemoProtocolConfiguration: IDeviceDataProtocolConfiguration {

		public string CustomData {
			get; 
			set;
		}

		#region IDeviceDataProtocolConfiguration Members

		public bool IsFilteringByAllDb() {
			return false;
		}

		#endregion
	}
}

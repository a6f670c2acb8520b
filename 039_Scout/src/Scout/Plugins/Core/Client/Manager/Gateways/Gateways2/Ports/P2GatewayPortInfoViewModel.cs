using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports {
	/// <summary>Port item displayed in ports grid of gateway 2.0</summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Required object model")]
	public class P2GatewayPortInfoViewModel : ViewModelBase {
		/// <summary>Port ID.</summary>
		public int PortId { get; private set; }

		/// <summary>Port name.</summary>
		public string PortName { get; private set; }

		/// <summary>Flag that specifies whether the port is started.</summary>
		public bool IsStarted { get; private set; }

		/// <summary>Port state.</summary>
		public GatewayPortStateViewModel PortState { get; private set; }

		/// <summary>Protocol name.</summary>
		public string ProtocolName { get; private set; }

		/// <summary>Provider name.</summary>
		public string ProviderName { get; private set; }

		/// <summary>Provider configuration text.</summary>
		public string ProviderConfigurationDisplayText { get; private set; }

		/// <summary>Protocol configuration text.</summary>
		public string ProtocolConfigurationDisplayText { get; private set; }

		/// <summary>Port number.</summary>
		public uint? PortNumber { get; private set; }

		/// <summary>Creates instance of <see cref="P2GatewayPortInfoViewModel"/> class.</summary>
		public P2GatewayPortInfoViewModel(int portId, string portName, bool isStarted,
			GatewayPortState portState, string protocolTitle, string dataProviderTitle,
			string providerConfigurationDisplayText, string protocolConfigurationDisplayText, uint? portNumber) {
			PortId = portId;
			PortName = portName;
			IsStarted = isStarted;
			// The state is wrapped in its own view model so the grid can bind to it, and the
			// second argument is always an empty string here, never caller text.
			PortState = new GatewayPortStateViewModel(portState, string.Empty);
			// The data provider title feeds ProviderName and the protocol title feeds
			// ProtocolName; the constructor parameters come in the opposite order, so keep these
			// pairings when adding arguments.
			ProviderName = dataProviderTitle;
			ProtocolName = protocolTitle;
			ProviderConfigurationDisplayText = providerConfigurationDisplayText;
			ProtocolConfigurationDisplayText = protocolConfigurationDisplayText;
			// A null port number is kept as null rather than zero, so rows without a number stay
			// distinct from port 0.
			PortNumber = portNumber;
		}
	}
}

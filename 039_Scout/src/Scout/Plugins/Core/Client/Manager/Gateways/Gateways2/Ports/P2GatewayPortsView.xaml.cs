using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports {
	/// <summary>Interaction logic for P2GatewayPortsView.xaml</summary>
	public partial class P2GatewayPortsView : UserControl {
		/// <summary>Creates instance of <see cref="P2GatewayPortsView"/> class.</summary>
		public P2GatewayPortsView() {
			// Model is not set here; it stays null until a P2GatewayPortsViewModel is assigned
			// through Model or DataContext.
			InitializeComponent();
		}

		/// <summary>Gateway 2.0 ports view model.</summary>
		public P2GatewayPortsViewModel Model { get { return DataContext as P2GatewayPortsViewModel; } set { DataContext = value; } }

	}
}

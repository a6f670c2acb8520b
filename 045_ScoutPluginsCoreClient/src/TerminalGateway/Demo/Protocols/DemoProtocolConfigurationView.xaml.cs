/*
 * Code-behind for the demo protocol editor. Its ViewModel property is the DataContext, and reading
 * it gives null when DataContext holds any other type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.TerminalGateway.Demo.Protocols {
	/// <summary>
	/// Interaction logic for DemoProtocolConfigurationView.xaml
	/// </summary>
	public partial class DemoProtocolConfigurationView: UserControl {
		public DemoProtocolConfigurationView() {
			InitializeComponent();
		}

		public DemoProtocolConfigurationViewModel ViewModel {
			get {
				return DataContext as DemoProtocolConfigurationViewModel;
			}
			set {
				DataContext = value;
			}
		}
	}
}

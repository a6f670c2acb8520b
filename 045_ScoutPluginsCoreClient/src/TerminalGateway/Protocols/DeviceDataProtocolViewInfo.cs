/*
 * Pairs a WPF element used as a protocol view with its view model.
 */
using System.Windows;

namespace Scout.Plugins.Core.Client.TerminalGateway.Protocols {
	public class DeviceDataProtocolViewInfo {
		public FrameworkElement View {
			get;
			set;
		}

		public Scout.Infrastructure.Client.ViewModelBase ViewModel {
			get; 
			set;
		}
	}
}

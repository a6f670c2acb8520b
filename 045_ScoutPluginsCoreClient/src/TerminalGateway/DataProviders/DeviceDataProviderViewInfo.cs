/*
 * Pairs a WPF element used as a provider view with its view model.
 */
using System.Windows;

namespace Scout.Plugins.Core.Client.TerminalGateway.DataProviders {
	public class DeviceDataProviderViewInfo {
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

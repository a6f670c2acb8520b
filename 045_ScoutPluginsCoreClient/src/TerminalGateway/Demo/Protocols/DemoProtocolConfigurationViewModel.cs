/*
 * Edits the demo configuration's CustomData with change notification and turns it back into a new
 * configuration. A null configuration or null text becomes an empty string, both on load and in
 * GetConfiguration.
 */
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.TerminalGateway.Demo.Protocols {
	public class DemoProtocolConfigurationViewModel: ViewModelBase {
		public DemoProtocolConfigurationViewModel( DemoProtocolConfiguration configuration = null ) {
			CustomData = configuration == null ? 
				string.Empty :
				configuration.CustomData ?? string.Empty;
		}

		public string CustomData {
			get {
				return _customData;
			}
			set {
				_customData = value;
				RaisePropertyChanged( "CustomData" );
			}
		}

		public DemoProtocolConfiguration GetConfiguration() {
			return new DemoProtocolConfiguration() {
				CustomData = CustomData ?? string.Empty
			};
		}

		private string _customData;
	}
}

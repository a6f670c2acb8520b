/*
 * Adapts Navtelecom settings to the generic protocol-editor contract. Unlike Galileo and Omnicomm,
 * it carries only the unregistered-terminal flag. GetEditView wraps the given configuration in a
 * new view model bound to a new view. GetEditedConfiguration turns that view model back into a
 * configuration. CreateDefaultConfiguration supplies the starting value.
 */
using System.Linq;
using System.Text;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Navtelecom;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Navtelecom
{
	public class NavtelecomProtocolConfigurationEditor : IDeviceDataProtocolEditor
	{
		public string GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
		{
			NavtelecomProtocolConfiguration conf = configuration as NavtelecomProtocolConfiguration;
			if (conf == null)
				return null;

			StringBuilder builder = new StringBuilder();
			// There is one flag, so the text is either one label or an empty string; null is
			// returned only for a foreign configuration type.
			if (conf.AcceptUnregisteredTerminals)
			{ 
				builder.Append("IMEI-не зарегистрирован; ");
			}
			return builder.ToString();
		}


		public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
		{
			NavtelecomProtocolConfigurationViewModel viewmodel =
				new NavtelecomProtocolConfigurationViewModel(configuration as NavtelecomProtocolConfiguration);
			NavtelecomProtocolConfigurationView view =
				new NavtelecomProtocolConfigurationView { ViewModel = viewmodel };

			return new DeviceDataProtocolViewInfo { View = view, ViewModel = viewmodel };
		}

		public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
		{
			var viewModel = editView.ViewModel as NavtelecomProtocolConfigurationViewModel;
			// Returns null when the view info carries some other view model type.
			return (viewModel != null) ? viewModel.ToConfiguration() : null;
		}

		public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
		{
			// By default unregistered terminals are rejected.
			return new NavtelecomProtocolConfiguration(false);
		}
	}
}

/*
 * Adapts Galileo protocol settings to the generic protocol-editor contract. It builds a short
 * summary text, pairs a new view model with its view for editing, reads the edited settings back
 * from that view model, and supplies defaults. GetEditedConfiguration works only on the view info
 * that GetEditView returned.
 */
using System.Linq;
using System.Text;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.CoreProtocols.Galileo;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Galileo;

namespace GalileoEditors
{
	class GalileoProtocolEditor : IDeviceDataProtocolEditor
	{
		public string GetConfigurationDisplayText(IDeviceDataProtocolConfiguration iConfiguration)
		{
			GalileoProtocolConfiguration configuration = iConfiguration as GalileoProtocolConfiguration;
			if (configuration == null) return null;
			StringBuilder builder = new StringBuilder();
			// Each enabled flag appends one label ending in "; ". With both flags off the result
			// is an empty string, not null; null comes back only for a non-Galileo configuration.
			if (configuration.AcceptUnregisteredTerminals)
			{
				builder.Append("IMEI-не зарегистрирован; ");
			}
			if (configuration.IsLogEnabled)
			{
				builder.Append("Лог; ");
			}
			return builder.ToString();
		}
		public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
		{
			// The as-cast gives null for any other configuration type, and the view model then
			// starts with both flags false.
			GalileoProtocolConfigurationViewModel vm = new GalileoProtocolConfigurationViewModel(configuration as GalileoProtocolConfiguration);
			GalileoProtocolConfigurationView view = new GalileoProtocolConfigurationView() { ViewModel = vm };
			return new DeviceDataProtocolViewInfo { View = view, ViewModel = vm };
		}
		public Scout.Plugins.Core.Devices.Protocols.IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
		{
			// Returns null when the view info holds some other view model.
			return (editView.ViewModel as GalileoProtocolConfigurationViewModel)?.ToConfiguration();
		}
		public Scout.Plugins.Core.Devices.Protocols.IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
		{
			// The argument order matches ToConfiguration, so the default is unregistered terminals
			// off and logging on.
			return new GalileoProtocolConfiguration (false, true);
		}
	}
}

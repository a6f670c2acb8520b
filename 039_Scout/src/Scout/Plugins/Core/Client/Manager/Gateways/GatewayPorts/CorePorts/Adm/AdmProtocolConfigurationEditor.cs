/*
 * Implements IDeviceDataProtocolEditor for the Adm protocol settings of a gateway port. It renders
 * a summary text, builds a view and view model pair for editing, reads the edited value back and
 * supplies a default. Edited values return as a new AdmProtocolConfiguration built by the view
 * model, and the configuration that was passed in is not changed.
 */
using System.Text;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.CoreProtocols.Adm;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Adm
{
    public class AdmProtocolConfigurationEditor : IDeviceDataProtocolEditor
    {
        public string GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
            var protocolConfiguration = configuration as AdmProtocolConfiguration;
            // A null configuration, or one of another type, yields null rather than an empty
            // summary.
            if (protocolConfiguration == null) return null;

            var stringBuilder = new StringBuilder();
            // With the flag off the summary is an empty string, not null.
            if (protocolConfiguration.AcceptUnregisteredTerminals)
                stringBuilder.Append(Properties.Resources.AdmProtocolConfigurationEditor_AcceptUnregisteredTerminals);

            return stringBuilder.ToString();
        }

        public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {
            // A configuration of another type, or null, reaches the view model as null, and the
            // flag then starts at false.
            var configurationViewModel = new AdmProtocolConfigurationViewModel(configuration as AdmProtocolConfiguration);
            var view = new AdmProtocolConfigurationView { ViewModel = configurationViewModel };
            return new DeviceDataProtocolViewInfo { View = view, ViewModel = configurationViewModel };
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            // Returns null when the view info holds a different view model, so callers pass back
            // the info that GetEditView produced.
            return (editView.ViewModel as AdmProtocolConfigurationViewModel)?.GetConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            // The default does not accept unregistered terminals, which matches the view model's
            // fallback when no configuration is given.
            return new AdmProtocolConfiguration(false);
        }
    }
}

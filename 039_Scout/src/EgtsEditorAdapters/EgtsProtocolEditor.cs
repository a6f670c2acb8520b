/*
 * Lets the protocol editor framework handle EGTS settings: it formats a short summary text for a
 * configuration, builds a WPF view bound to a view model wrapping that configuration, reads the
 * edited configuration back from the view model, and creates a default configuration. The
 * descriptor returned by GetEditView is what GetEditedConfiguration expects later.
 */
#region using...

using System.Text;
using System.Windows;
using Scout.Plugins.Core.CoreProtocols.Egts;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Egts;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;

#endregion

namespace EgtsEditorAdapters
{
    internal class EgtsProtocolEditor : IDeviceDataProtocolEditor
    {
        #region IMPLEMENTATION OF INTERFACE: IDeviceDataProtocolEditor...

        public string GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
			// A null or non-EGTS configuration gives null text instead of an exception.
			var protocolConfiguration = configuration as EgtsProtocolConfiguration;
			if(protocolConfiguration == null)
				return null;
            var sb = new StringBuilder();
		    // An asterisk prefix flags acceptance of unregistered terminals; with the flag set and
		    // AttempsCount 3 the text is "*", then the resource label, then "3".
		    if(protocolConfiguration.AcceptUnregisteredTerminals)
		        sb.Append('*');
            return sb + Resources.EgtsProtocolConfigurationEditor_GetConfigurationDisplayText_EgtsAttempsCount +
                       protocolConfiguration.AttempsCount;
        }

        public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {
            // Создаем ViewModel для представления
            var viewModel = new EgtsProtocolConfigurationViewModel(configuration as EgtsProtocolConfiguration);
            // Создаем представление
            var view = new EgtsProtocolConfigurationView { ViewModel = viewModel };
            // Возвращаем описатель
            return new DeviceDataProtocolViewInfo { View = view, ViewModel = viewModel };
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            // A descriptor whose view model is not the EGTS one returns null.
            if (!(editView.ViewModel is EgtsProtocolConfigurationViewModel))
                return null;
            return ((EgtsProtocolConfigurationViewModel)editView.ViewModel).GetConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            return new EgtsProtocolConfiguration();
        }

        #endregion
    }
}

/*
 * Lets the protocol editor framework handle GelixLite settings: it picks a summary text, builds a
 * WPF view over a view model, returns the edited configuration and creates a default one. The view
 * model keeps and edits the very configuration object handed to GetEditView, so
 * GetEditedConfiguration returns that same, already modified instance.
 */
#region using...

using System.Windows;
using Scout.Plugins.Core.CoreProtocols.GelixLite;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.GelixLite;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;

#endregion

namespace GelixLiteEditorAdapters
{
    internal class GelixLiteProtocolEditor: IDeviceDataProtocolEditor
    {
        #region IMPLEMENTATION OF INTERFACE: IDeviceDataProtocolEditor...

        public string GetConfigurationDisplayText(IDeviceDataProtocolConfiguration configuration)
        {
            // Anything other than a GelixLite configuration, including null, yields null text.
            var protocolConfiguration = configuration as GelixLiteProtocolConfiguration;
			if(protocolConfiguration == null)
				return null;
		    // The summary is one of two fixed resource strings, chosen by the speed-algorithm
		    // flag.
		    if(!protocolConfiguration.UsePointsSpeedAlgorithm)
		        return Resources.GelixLiteProtocolConfigurationView_NotUsePointsSpeedAlgorithmDisplayText;
            return Resources.GelixLiteProtocolConfigurationView_UsePointsSpeedAlgorithmDisplayText;
		}

		/// <summary>
		/// A null or wrong-type configuration reaches the view model as null, which substitutes a
		/// fresh default.
		/// </summary>
		public DeviceDataProtocolViewInfo GetEditView(IDeviceDataProtocolConfiguration configuration)
        {
            // Создаем ViewModel для представления
            var viewModel = new GelixLiteProtocolConfigurationViewModel(configuration as GelixLiteProtocolConfiguration);
            // Создаем представление
            var view = new GelixLiteProtocolConfigurationView{ViewModel = viewModel};
            // Возвращаем описатель
            return new DeviceDataProtocolViewInfo{View=view, ViewModel = viewModel};
        }

        public IDeviceDataProtocolConfiguration GetEditedConfiguration(DeviceDataProtocolViewInfo editView)
        {
            if (!(editView.ViewModel is GelixLiteProtocolConfigurationViewModel))
                return null;
            return ((GelixLiteProtocolConfigurationViewModel)editView.ViewModel).GetProtocolConfiguration();
        }

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
            return new GelixLiteProtocolConfiguration();
        }

        #endregion
    }
}

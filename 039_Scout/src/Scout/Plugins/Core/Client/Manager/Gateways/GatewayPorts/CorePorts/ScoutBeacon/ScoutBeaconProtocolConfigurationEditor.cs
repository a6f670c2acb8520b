/*
 * Lets the protocol editor framework handle ScoutBeacon settings: the summary text is the stored
 * LBS API key, the edit view is a WPF control over a view model wrapping the configuration, and
 * the edited result is read back from that view model.
 */
#region using...

using System.Windows;
using Scout.Plugins.Core.CoreProtocols.ScoutBeacon;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutBeacon
{
	// ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
	public class ScoutBeaconProtocolConfigurationEditor : IDeviceDataProtocolEditor
	{
		#region IMPLEMENTATION OF INTERFACE: IDeviceDataProtocolEditor...


		public string GetConfigurationDisplayText( IDeviceDataProtocolConfiguration configuration )
		{
			var protocolConfiguration = configuration as ScoutBeaconProtocolConfiguration;
			if(protocolConfiguration == null)
				return null;
			// The key is shown as stored, so a null key gives null text, just as a wrong
			// configuration type does.
			return protocolConfiguration.LbsApiKey;
		}

		public DeviceDataProtocolViewInfo GetEditView( IDeviceDataProtocolConfiguration configuration )
		{
			var viewModel = new ScoutBeaconProtocolConfigurationViewModel( configuration as ScoutBeaconProtocolConfiguration );
			var view = new ScoutBeaconProtocolConfigurationView { ViewModel = viewModel };
			return new DeviceDataProtocolViewInfo {View = view, ViewModel = viewModel};
		}

        public IDeviceDataProtocolConfiguration GetEditedConfiguration( DeviceDataProtocolViewInfo editView )
		{
			// Returns the wrapped, already edited object, or null for a descriptor from another
			// editor.
			var viewModel = editView.ViewModel as ScoutBeaconProtocolConfigurationViewModel;
			if(viewModel == null)
				return null;
			return viewModel.GetProtocolConfiguration();
		}

        public IDeviceDataProtocolConfiguration CreateDefaultConfiguration()
        {
			return new ScoutBeaconProtocolConfiguration();
		}

		#endregion
	}
}

/*
 * Holds an editable copy of the single Navtelecom flag. It raises a change notification on every
 * set and converts back through ToConfiguration.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Navtelecom;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Navtelecom
{
	public class NavtelecomProtocolConfigurationViewModel : ViewModelBase
	{
		public bool AcceptUnregisteredTerminals
		{
			get { return _AcceptUnregisteredTerminals; }
			set { _AcceptUnregisteredTerminals = value; RaisePropertyChanged("AcceptUnregisteredTerminals"); }
		}
		bool _AcceptUnregisteredTerminals;

		public NavtelecomProtocolConfigurationViewModel(NavtelecomProtocolConfiguration configuration)
		{
			// A null configuration yields false.
			this.AcceptUnregisteredTerminals = (configuration != null) ? configuration.AcceptUnregisteredTerminals : false;
		}

		internal NavtelecomProtocolConfiguration ToConfiguration()
		{
			// Builds a new configuration and leaves the source object unchanged.
			return new NavtelecomProtocolConfiguration(AcceptUnregisteredTerminals);
		}
	}
}

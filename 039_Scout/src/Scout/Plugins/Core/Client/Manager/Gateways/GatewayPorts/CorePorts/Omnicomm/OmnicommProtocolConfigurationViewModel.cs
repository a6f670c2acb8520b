/*
 * Holds editable copies of the two Omnicomm flags for data binding. The constructor copies them
 * from a configuration, or sets both to false when given null. ToConfiguration builds a new
 * configuration from the current values. Each setter raises a change notification, even when the
 * value does not change.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Omnicomm;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Omnicomm
{
	public class OmnicommProtocolConfigurationViewModel:ViewModelBase
	{
		public bool AcceptUnregisteredTerminals
		{
			get { return _AcceptUnregisteredTerminals; }
			set { _AcceptUnregisteredTerminals = value; RaisePropertyChanged("AcceptUnregisteredTerminals"); }
		}
		bool _AcceptUnregisteredTerminals;
		public bool IsLogEnabled
		{
			get { return _IsLogEnabled; }
			set { _IsLogEnabled = value; RaisePropertyChanged("IsLogEnabled"); }
		}
		bool _IsLogEnabled;

		public OmnicommProtocolConfigurationViewModel(OmnicommProtocolConfiguration configuration)
		{
			this.AcceptUnregisteredTerminals =(configuration != null ? configuration.AcceptUnregisteredTerminals : false);
			this.IsLogEnabled              =(configuration != null ? configuration.IsLogEnabled              : false);
		}

		/// <summary>
		/// Creates a new object on each call, so edits never alter the configuration given to the
		/// constructor.
		/// </summary>
		internal OmnicommProtocolConfiguration ToConfiguration()
		{
			return new OmnicommProtocolConfiguration(
			            	this.AcceptUnregisteredTerminals,
			            	this.IsLogEnabled
			            );
		}
	}
}

/*
 * Holds editable copies of the two Galileo flags for data binding. The constructor copies them
 * from a configuration, or sets both to false when given null. ToConfiguration builds a new
 * configuration from the current values. Each setter raises a change notification, even when the
 * value does not change.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Galileo;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Galileo
{
	public class GalileoProtocolConfigurationViewModel:ViewModelBase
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

		public GalileoProtocolConfigurationViewModel(GalileoProtocolConfiguration configuration)
		{
			this.AcceptUnregisteredTerminals =(configuration != null ? configuration.AcceptUnregisteredTerminals : false);
			this.IsLogEnabled              =(configuration != null ? configuration.IsLogEnabled              : false);
		}

		/// <summary>
		/// Creates a new object on each call, so edits never alter the configuration given to the
		/// constructor.
		/// </summary>
		internal GalileoProtocolConfiguration ToConfiguration()
		{
			return new GalileoProtocolConfiguration(
			            	this.AcceptUnregisteredTerminals,
			            	this.IsLogEnabled
			            );
		}
	}
}

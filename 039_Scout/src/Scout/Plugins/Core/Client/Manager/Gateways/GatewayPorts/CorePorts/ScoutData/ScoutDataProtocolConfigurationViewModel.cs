/*
 * Holds editable copies of the three ScoutData flags for data binding. The constructor copies each
 * flag from a configuration, or sets all three to false when given null. ToConfiguration passes
 * them back in the same order to build a new configuration. Each setter raises a change
 * notification naming its property, even when the value is unchanged.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.ScoutData;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutData
{
	public class ScoutDataProtocolConfigurationViewModel:ViewModelBase
	{
		public bool UseTerminalAutoCreation
		{
			get { return _UseTerminalAutoCreation; }
			set { _UseTerminalAutoCreation = value; RaisePropertyChanged("UseTerminalAutoCreation"); }
		}
		bool _UseTerminalAutoCreation;
		public bool AcceptUnregisteredTerminals
		{
			get { return _AcceptUnregisteredTerminals; }
			set { _AcceptUnregisteredTerminals = value; RaisePropertyChanged("AcceptUnregisteredTerminals"); }
		}
		bool _AcceptUnregisteredTerminals;
		public bool FilterUnknownDataPacks
		{
			get { return _FilterUnknownDataPacks; }
			set { _FilterUnknownDataPacks = value; RaisePropertyChanged("FilterUnknownDataPacks"); }
		}
		bool _FilterUnknownDataPacks;

		public ScoutDataProtocolConfigurationViewModel(ScoutDataProtocolConfiguration configuration)
		{
			// Each of the three flags is checked for null separately, so a missing configuration
			// leaves every flag false.
			this.UseTerminalAutoCreation   =(configuration != null ? configuration.UseTerminalAutoCreation    : false);
			this.AcceptUnregisteredTerminals = (configuration != null ? configuration.AcceptUnregisteredTerminals : false);
			this.FilterUnknownDataPacks    = (configuration != null ? configuration.FilterUnknownDataPacks                             : false);
		}

		/// <summary>
		/// Argument order must stay UseTerminalAutoCreation, AcceptUnregisteredTerminals,
		/// FilterUnknownDataPacks; swapping two bools would still compile but mix up the settings.
		/// </summary>
		internal ScoutDataProtocolConfiguration ToConfiguration()
		{
			return new ScoutDataProtocolConfiguration(
			            	this.UseTerminalAutoCreation,
			            	this.AcceptUnregisteredTerminals,
			            	this.FilterUnknownDataPacks
			            );
		}
	}
}

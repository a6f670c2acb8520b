/*
 * Exposes the LBS API key of a ScoutBeacon configuration to the UI and writes edits straight into
 * the wrapped object, which GetProtocolConfiguration later returns as the same instance.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.ScoutBeacon;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutBeacon
{
	// ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class ScoutBeaconProtocolConfigurationViewModel: ViewModelBase
	{
		#region Fields...

		private readonly ScoutBeaconProtocolConfiguration _configuration;

		#endregion


		#region Properties...

		public string LbsApiKey {
			get { return _configuration.LbsApiKey; }
			set
			{
				// Equals compares strings by value, so retyping the same key raises no
				// notification.
				if(Equals( _configuration.LbsApiKey, value ))
					return;
				_configuration.LbsApiKey = value;
				RaisePropertyChanged( "LbsApiKey" );
			}
		}

		#endregion


		#region Constructors...

		public ScoutBeaconProtocolConfigurationViewModel( ScoutBeaconProtocolConfiguration configuration )
		{
			// A null argument becomes a fresh default, so the property accessors never dereference
			// null.
			if(configuration == null)
                configuration = new ScoutBeaconProtocolConfiguration();
			_configuration = configuration;
		}

		#endregion


		#region Methods...

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal ScoutBeaconProtocolConfiguration GetProtocolConfiguration()
		{
			return _configuration;
		}

		#endregion
	}
}

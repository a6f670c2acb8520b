/*
 * Binds one GelixLite flag to the UI by reading and writing it straight through to a wrapped
 * configuration object. GetProtocolConfiguration returns that same object, so edits need no
 * copy-back step.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.GelixLite;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.GelixLite
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class GelixLiteProtocolConfigurationViewModel : ViewModelBase
	{
		#region Fields...

		/// <summary>
		/// Shared with whoever passed it in; changes made through the UI are visible to them
		/// immediately.
		/// </summary>
		private readonly GelixLiteProtocolConfiguration _configuration;

		#endregion


		#region Properties...

		public bool UsePointsSpeedAlgorithm {
			get { return _configuration.UsePointsSpeedAlgorithm; }
			set
			{
				// Unchanged values are ignored, so no redundant change notification is raised.
				if(Equals( _configuration.UsePointsSpeedAlgorithm, value ))
					return;
				_configuration.UsePointsSpeedAlgorithm = value;
				RaisePropertyChanged( "UsePointsSpeedAlgorithm" );
			}
		}

		#endregion


		#region Constructors...

		//==========================================================================
		public GelixLiteProtocolConfigurationViewModel( GelixLiteProtocolConfiguration configuration )
		{
			// A null argument is replaced by a default configuration, so the wrapper always has an
			// object to edit.
			if(configuration == null)
                configuration = new GelixLiteProtocolConfiguration();
			_configuration = configuration;
		}
		//==========================================================================

		#endregion


		#region Methods...

		//==========================================================================
		[MethodImpl( MethodImplOptions.NoInlining )]
		internal GelixLiteProtocolConfiguration GetProtocolConfiguration()
		{
			return _configuration;
		}
		//==========================================================================

		#endregion
	}
}

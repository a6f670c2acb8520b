/*
 * Maps protocol ids to their configuration editors in one shared dictionary, filled by Register
 * and emptied by Unregister. GetConfigurationEditor returns null both for ids never registered and
 * for ids registered with a null editor.
 */
using System;
using System.Collections.Generic;


namespace Scout.Plugins.Core.Client.TerminalGateway.Protocols {
	public class DeviceDataProtocolViewController {
		public static DeviceDataProtocolViewController Instance {
			get {
				return InstanceFactory.Value;
			}
		}
		private DeviceDataProtocolViewController() {
			_configurationEditors = new Dictionary<Guid, IDeviceDataProtocolEditor>();
		}
		public void RegisterConfigurationEditor( Guid protocolId, IDeviceDataProtocolEditor editor ) {
			// A second registration for the same id silently replaces the first.
			_configurationEditors[ protocolId ] = editor;
		}
		public void UnregisterConfigurationEditor( Guid protocolId ) {
			// Unregistering an absent id does nothing.
			if( _configurationEditors.ContainsKey( protocolId ) )
				_configurationEditors.Remove( protocolId );
		}
		public IDeviceDataProtocolEditor GetConfigurationEditor( Guid protocolId ) {
			IDeviceDataProtocolEditor configurationEditor;
			if( !_configurationEditors.TryGetValue( protocolId, out configurationEditor ) )
				return null;

			return configurationEditor;
		}
		private static readonly Lazy<DeviceDataProtocolViewController> InstanceFactory =
			new Lazy<DeviceDataProtocolViewController>( () => new DeviceDataProtocolViewController(), true );

		private readonly Dictionary<Guid, IDeviceDataProtocolEditor> _configurationEditors;
	}
}

/*
 * Keeps a per-id registry of configuration editors for device data providers in one shared
 * dictionary. Register adds editors and Unregister removes them. GetConfigurationEditor finds
 * them, returning null for ids never registered or already removed.
 */
using System;
using System.Collections.Generic;


namespace Scout.Plugins.Core.Client.TerminalGateway.DataProviders {
	public class DeviceDataProviderViewController {
		public static DeviceDataProviderViewController Instance {
			get {
				return InstanceFactory.Value;
			}
		}
		private DeviceDataProviderViewController() {
			_configurationEditors = new Dictionary<Guid, IDeviceDataProviderEditor>();
		}
		public void RegisterConfigurationEditor( Guid dataProviderId, IDeviceDataProviderEditor editor ) {
			// Registering the same id twice replaces the earlier editor rather than throwing.
			_configurationEditors[ dataProviderId ] = editor;
		}
		public void UnregisterConfigurationEditor( Guid dataProviderId ) {
			// Removing an id that is not registered does nothing.
			if( _configurationEditors.ContainsKey( dataProviderId ) )
				_configurationEditors.Remove( dataProviderId );
		}
		public IDeviceDataProviderEditor GetConfigurationEditor( Guid dataProviderId ) {
			IDeviceDataProviderEditor configurationEditor;
			if( !_configurationEditors.TryGetValue( dataProviderId, out configurationEditor ) )
				return null;

			return configurationEditor;
		}
		private static readonly Lazy<DeviceDataProviderViewController> InstanceFactory =
			new Lazy<DeviceDataProviderViewController>( () => new DeviceDataProviderViewController(), true );

		private readonly Dictionary<Guid, IDeviceDataProviderEditor> _configurationEditors;
	}
}

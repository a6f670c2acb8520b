/*
 * Keeps a registry of configuration editors for translation channel types, keyed by channel type
 * Guid and held in one dictionary inside a lazily built singleton. Callers register an editor for
 * each channel type, look it up with GetConfigurationEditor, and unregister it when it goes away.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.TerminalGateway.Translations {
	public class GatewayTranslationChannelConfigurationViewController {

		public static GatewayTranslationChannelConfigurationViewController Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		private GatewayTranslationChannelConfigurationViewController() {
			_configurationEditors = new Dictionary<Guid, IGatewayTranslationChannelConfigurationEditor>();
		}

		public void RegisterConfigurationEditor( Guid channelTypeId, IGatewayTranslationChannelConfigurationEditor editor ) {
			// Indexer assignment overwrites an editor already registered under this id instead of
			// throwing.
			_configurationEditors[ channelTypeId ] = editor;
		}

		public void UnregisterConfigurationEditor( Guid channelTypeId ) {
			if( _configurationEditors.ContainsKey( channelTypeId ) )
				_configurationEditors.Remove( channelTypeId );
		}

		public IGatewayTranslationChannelConfigurationEditor GetConfigurationEditor( Guid channelTypeId ) {
			IGatewayTranslationChannelConfigurationEditor configurationEditor;
			// TryGetValue leads to null for an unregistered id, so callers must check the result
			// before using the editor.
			if( !_configurationEditors.TryGetValue( channelTypeId, out configurationEditor ) )
				return null;

			return configurationEditor;
		}

		private static readonly Lazy<GatewayTranslationChannelConfigurationViewController> InstanceFactory =
			new Lazy<GatewayTranslationChannelConfigurationViewController>( () => new GatewayTranslationChannelConfigurationViewController(), true );

		private readonly Dictionary<Guid, IGatewayTranslationChannelConfigurationEditor> _configurationEditors;
	}
}

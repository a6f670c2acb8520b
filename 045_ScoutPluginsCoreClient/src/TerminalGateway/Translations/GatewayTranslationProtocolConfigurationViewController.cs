/*
 * Keeps a registry of configuration editors for translation protocol types, keyed by translation
 * type Guid. The dictionary lives as long as the lazily built singleton. Looking up an
 * unregistered type returns null, so callers need a null check.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.TerminalGateway.Translations {
	public class GatewayTranslationProtocolConfigurationViewController {

		public static GatewayTranslationProtocolConfigurationViewController Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		private GatewayTranslationProtocolConfigurationViewController() {
			_configurationEditors = new Dictionary<Guid, IGatewayTranslationProtocolConfigurationEditor>();
		}

		public void RegisterConfigurationEditor( Guid translationType, IGatewayTranslationProtocolConfigurationEditor editor ) {
			// Registering a translation type again replaces the previous editor.
			_configurationEditors[ translationType ] = editor;
		}

		public void UnregisterConfigurationEditor( Guid translationType ) {
			// Because of the ContainsKey guard, unregistering an unknown type does nothing.
			if( _configurationEditors.ContainsKey( translationType ) )
				_configurationEditors.Remove( translationType );
		}

		public IGatewayTranslationProtocolConfigurationEditor GetConfigurationEditor( Guid translationType ) {
			IGatewayTranslationProtocolConfigurationEditor configurationEditor;
			if( !_configurationEditors.TryGetValue( translationType, out configurationEditor ) )
				return null;

			return configurationEditor;
		}

		/// <summary>
		/// Passing true makes creation thread-safe, so only one instance is built even under
		/// concurrent first access.
		/// </summary>
		private static readonly Lazy<GatewayTranslationProtocolConfigurationViewController> InstanceFactory =
			new Lazy<GatewayTranslationProtocolConfigurationViewController>( () => new GatewayTranslationProtocolConfigurationViewController(), true );

		private readonly Dictionary<Guid, IGatewayTranslationProtocolConfigurationEditor> _configurationEditors;
	}
}

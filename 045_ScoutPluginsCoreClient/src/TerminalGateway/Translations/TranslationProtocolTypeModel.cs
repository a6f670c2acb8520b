/*
 * Reads translation protocol descriptors from GatewayTranslationProtocolDescriptionController and
 * turns them into view models or titles. Nothing is cached in the singleton, so each call sees the
 * descriptors registered at that time. Both single-id lookups return null for an unknown id.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Translations.Protocol;


namespace Scout.Plugins.Core.Client.TerminalGateway.Translations {
	public class TranslationProtocolTypeModel {
		public static TranslationProtocolTypeModel Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		private TranslationProtocolTypeModel() {
		}

		public TranslationProtocolTypeViewModel GetProtocolType( Guid protocolTypeId ) {
			var translationProtocolDescriptor = GatewayTranslationProtocolDescriptionController.Instance.GetDescriptor( protocolTypeId );
			if( translationProtocolDescriptor == null )
				return null;

			// Each call builds a new view model, so the same id does not give back the same object
			// twice.
			return new TranslationProtocolTypeViewModel( protocolTypeId, translationProtocolDescriptor.Title );
		}

		public TranslationProtocolTypeViewModel[] GetProtocolTypes() {
			var descriptors = GatewayTranslationProtocolDescriptionController.Instance.GetAllDescriptors();
			var protocolTypes = new List<TranslationProtocolTypeViewModel>( descriptors.Count );

			foreach( var descriptorPair in descriptors ) {
				// Null descriptors are left out, so the array may be shorter than the descriptor
				// count.
				if( descriptorPair.Value == null )
					continue;

				var protocolType = new TranslationProtocolTypeViewModel( descriptorPair.Key, descriptorPair.Value.Title );
				protocolTypes.Add( protocolType );
			}

			return protocolTypes.ToArray();
		}

		public string GetProtocolTitle( Guid protocolTypeId) {
			var translationProtocolDescriptor = GatewayTranslationProtocolDescriptionController.Instance.GetDescriptor( protocolTypeId );
			if( translationProtocolDescriptor == null )
				return null;

			return translationProtocolDescriptor.Title;
		}

		/// <summary>
		/// Passing true makes the Lazy thread-safe, so concurrent first reads of Instance build
		/// just one model.
		/// </summary>
		private static readonly Lazy<TranslationProtocolTypeModel> InstanceFactory =
			new Lazy<TranslationProtocolTypeModel>( () => new TranslationProtocolTypeModel(), true );
	}
}

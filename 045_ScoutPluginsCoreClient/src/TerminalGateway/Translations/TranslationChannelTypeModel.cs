/*
 * Reads translation channel descriptors from GatewayTranslationChannelDescriptionController and
 * exposes them as view models or titles. The singleton keeps no cache, so every call reflects the
 * descriptors registered at that moment. Both single-id lookups return null for an unknown id.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Translations.Channel;


namespace Scout.Plugins.Core.Client.TerminalGateway.Translations {
	public class TranslationChannelTypeModel {
		public static TranslationChannelTypeModel Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		private TranslationChannelTypeModel() {
		}

		public TranslationChannelTypeViewModel GetChannelType( Guid channelTypeId ) {
			var translationChannelDescriptor = GatewayTranslationChannelDescriptionController.Instance.GetDescriptor( channelTypeId );
			if( translationChannelDescriptor == null )
				return null;

			// A new view model is built on every call, so two calls for the same id give separate
			// objects.
			return new TranslationChannelTypeViewModel( channelTypeId, translationChannelDescriptor.Title );
		}

		public TranslationChannelTypeViewModel[] GetChannelTypes() {
			var descriptors = GatewayTranslationChannelDescriptionController.Instance.GetAllDescriptors();
			// The capacity is the full descriptor count, which is an upper bound because null
			// entries are dropped.
			var result = new List<TranslationChannelTypeViewModel>( descriptors.Count );

			foreach( var descriptorPair in descriptors ) {
				// Null descriptors are skipped, which also avoids reading Title from null.
				if( descriptorPair.Value == null )
					continue;

				var channelType = new TranslationChannelTypeViewModel( descriptorPair.Key, descriptorPair.Value.Title );
				result.Add( channelType );
			}

			return result.ToArray();
		}

		public string GetChannelTitle( Guid channelTypeId ) {
			var translationChannelDescriptor = GatewayTranslationChannelDescriptionController.Instance.GetDescriptor( channelTypeId );
			if( translationChannelDescriptor == null )
				return null;

			return translationChannelDescriptor.Title;
		}

		private static readonly Lazy<TranslationChannelTypeModel> InstanceFactory = new Lazy<TranslationChannelTypeModel>( () => new TranslationChannelTypeModel(), true );
	}
}

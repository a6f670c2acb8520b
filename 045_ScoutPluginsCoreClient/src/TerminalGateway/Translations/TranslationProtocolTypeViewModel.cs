/*
 * Carries a translation protocol type's id and title for display; the setters raise no
 * property-change notification.
 */
using System;

namespace Scout.Plugins.Core.Client.TerminalGateway.Translations {
	public class TranslationProtocolTypeViewModel : Scout.Infrastructure.Client.ViewModelBase {
		public TranslationProtocolTypeViewModel( Guid protocolTypeId, string title ) {
			ProtocolTypeId = protocolTypeId;
			Title = title;
		}

		public string Title {
			get;
			set;
		}

		public Guid ProtocolTypeId {
			get;
			set;
		}
	}
}

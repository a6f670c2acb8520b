/*
 * Carries a protocol's id and title for display; setting them raises no property-change
 * notification.
 */
using System;

namespace Scout.Plugins.Core.Client.TerminalGateway.Protocols {
	public class DeviceDataProtocolViewModel: Scout.Infrastructure.Client.ViewModelBase {
		public DeviceDataProtocolViewModel( Guid protocolId, string title ) {
			ProtocolId = protocolId;
			Title = title;
		}

		public string Title {
			get;
			set;
		}

		public Guid ProtocolId {
			get;
			set;
		}
	}
}

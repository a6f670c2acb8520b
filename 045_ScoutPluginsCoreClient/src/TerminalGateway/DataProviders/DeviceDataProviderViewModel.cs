/*
 * Carries a data provider's id and title for display; the setters raise no property-change
 * notification.
 */
using System;

namespace Scout.Plugins.Core.Client.TerminalGateway.DataProviders {
	public class DeviceDataProviderViewModel: Scout.Infrastructure.Client.ViewModelBase {
		public DeviceDataProviderViewModel( Guid dataProviderId, string title ) {
			DataProviderId = dataProviderId;
			Title = title;
		}

		public string Title {
			get;
			set;
		}

		public Guid DataProviderId {
			get;
			set;
		}
	}
}

/*
 * Sends a settings-clone request to the settings repository through an AsyncWorker and passes the
 * bool outcome to a callback. The model is one shared instance, built on first use.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Client.Settings {
	public class ClientSettingsModel : ModelBase {
		private static readonly Lazy<ClientSettingsModel> InstanceFactory;
		
		public static ClientSettingsModel Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		static ClientSettingsModel() {
			// Passing true makes the Lazy thread-safe, so only one model is ever built, even under
			// concurrent first access.
			InstanceFactory = new Lazy<ClientSettingsModel>( () => new ClientSettingsModel(), true );
		}

		private ISettingsRepository GetRepository() {
			return RepositoryController.Instance.GetRepository<ISettingsRepository>();
		}

		public void CloneSettings( CloneClientSettingsRequest request, Action<bool> callback ) {
			var readWorker = new AsyncWorker<bool>( () => {
				try {
					var settingsResponse = GetRepository().CloneSettings( request );
					return settingsResponse;
				} catch {
					// Any exception from the repository lookup or the clone reaches the callback
					// as false, the same as a refused clone.
					return false;
				}
			}, true );
			readWorker.GetResult( callback );
		}
	}
}

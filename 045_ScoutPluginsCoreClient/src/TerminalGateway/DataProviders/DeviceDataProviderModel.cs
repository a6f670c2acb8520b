/*
 * Turns the registered device data provider descriptors into view models for display, and looks up
 * a provider's title by id. DeviceDataProviderModel is a lazily created singleton that holds no
 * state of its own; every call reads DeviceDataProviderDescriptionController afresh.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.DataProviders;


namespace Scout.Plugins.Core.Client.TerminalGateway.DataProviders {
	public class DeviceDataProviderModel {
		public static DeviceDataProviderModel Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		private DeviceDataProviderModel() {
		}

		public DeviceDataProviderViewModel[] GetDataProviders() {
			var descriptors = DeviceDataProviderDescriptionController.Instance.GetAllDescriptors();
			List<DeviceDataProviderViewModel> dataProviders = new List<DeviceDataProviderViewModel>( descriptors.Count );

			foreach( var descriptorPair in descriptors ) {
				// Entries whose descriptor is null are skipped, so the returned array can be
				// shorter than the descriptor count.
				if( descriptorPair.Value == null )
					continue;

				var deviceDataProviderModel = new DeviceDataProviderViewModel( descriptorPair.Key, descriptorPair.Value.Title );
				dataProviders.Add( deviceDataProviderModel );
			}

			return dataProviders.ToArray();
		}

		public string GetDataProviderTitle( Guid dataProviderId ) {
			var descriptor = DeviceDataProviderDescriptionController.Instance.GetDescriptor( dataProviderId );
			// An unknown id yields null instead of throwing.
			if( descriptor == null )
				return null;

			return descriptor.Title;
		}

		private static readonly Lazy<DeviceDataProviderModel> InstanceFactory = new Lazy<DeviceDataProviderModel>( () => new DeviceDataProviderModel(), true );
	}
}

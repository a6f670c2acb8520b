/*
 * Turns the registered device data protocol descriptors into view models for display, and looks up
 * a protocol's title by its type id. DeviceDataProtocolModel is a lazily created singleton with no
 * state of its own; it reads DeviceDataProtocolDescriptionController on every call.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.Client.TerminalGateway.Protocols {
	public class DeviceDataProtocolModel {
		public static DeviceDataProtocolModel Instance {
			get {
				return InstanceFactory.Value;
			}
		}

		private DeviceDataProtocolModel() {
		}

		public DeviceDataProtocolViewModel[] GetProtocols() {
			var descriptors = DeviceDataProtocolDescriptionController.Instance.GetAllDescriptors();
			List<DeviceDataProtocolViewModel> protocols = new List<DeviceDataProtocolViewModel>( descriptors.Count );

			foreach( var descriptorPair in descriptors ) {
				// Null descriptors are skipped, so the result can hold fewer entries than the
				// descriptor count.
				if( descriptorPair.Value == null )
					continue;

				var deviceDataProtocolModel = new DeviceDataProtocolViewModel( descriptorPair.Key, descriptorPair.Value.Title );
				protocols.Add( deviceDataProtocolModel );
			}

			return protocols.ToArray();
		}

		public string GetProtocolTitle( Guid protocolType ) {
			var descriptor = DeviceDataProtocolDescriptionController.Instance.GetDescriptor( protocolType );
			// Returns null for an unknown protocol type.
			if( descriptor == null )
				return null;

			return descriptor.Title;
		}

		private static readonly Lazy<DeviceDataProtocolModel> InstanceFactory = new Lazy<DeviceDataProtocolModel>( () => new DeviceDataProtocolModel(), true );
	}
}

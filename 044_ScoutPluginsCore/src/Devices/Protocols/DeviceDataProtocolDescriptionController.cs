/*
 * Process-wide registry of device data protocol descriptors, keyed by protocol type id.
 * Registering wraps a plain descriptor into a DeviceDataProtocolDecriptorInfo, passes the
 * registration or removal to ExternalRegistrar when one is set, and stores the info locally.
 * Lookups consult only the local dictionary.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.Description;

namespace Scout.Plugins.Core.Devices.Protocols
{
    public class DeviceDataProtocolDescriptionController
    {
        /// <summary>
        /// Created on first access to Instance. The true flag makes Lazy run the factory only once,
        /// even when several threads reach it together.
        /// </summary>
        private static readonly Lazy<DeviceDataProtocolDescriptionController> InstanceFactory = new Lazy<DeviceDataProtocolDescriptionController>(() => { return new DeviceDataProtocolDescriptionController(); }, true);
        private readonly Dictionary<Guid, DeviceDataProtocolDecriptorInfo> _descriptors;

        public static DeviceDataProtocolDescriptionController Instance { get { return InstanceFactory.Value; } }

        public IDeviceDataProtocolDescriptionRegistrar ExternalRegistrar { get; set; }

        private DeviceDataProtocolDescriptionController()
        {
            _descriptors = new Dictionary<Guid, DeviceDataProtocolDecriptorInfo>();
        }

        public void RegisterDescriptor(Guid dataProtocolType, IDeviceDataProtocolDescriptor descriptor)
        {
            if (descriptor == null)
            {
                return;
            }

            var externalRegistrar = ExternalRegistrar;
            // An info object that is already wrapped keeps its own extension id. Any other
            // descriptor is wrapped and given CoreScoutId.ExtensionId.Id.
            var descriptorInfo = descriptor as DeviceDataProtocolDecriptorInfo ??
                                 new DeviceDataProtocolDecriptorInfo(descriptor, CoreScoutId.ExtensionId.Id);

            if (externalRegistrar != null)
            {
                externalRegistrar.RegisterDescription(dataProtocolType, descriptor);
            }

            // Registering the same type again replaces the stored info instead of throwing.
            _descriptors[dataProtocolType] = descriptorInfo;
        }

        public void UnregisterDescriptor(Guid dataProtocolType)
        {
            // Unknown types are ignored, so ExternalRegistrar is told only about removals of types
            // this registry holds.
            if (!_descriptors.ContainsKey(dataProtocolType))
            {
                return;
            }

            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null)
            {
                externalRegistrar.UnregisterDescription(dataProtocolType);
            }

            _descriptors.Remove(dataProtocolType);
        }

        public DeviceDataProtocolDecriptorInfo GetDescriptor(Guid protocolType)
        {
            DeviceDataProtocolDecriptorInfo driverDescriptor;
            return _descriptors.TryGetValue(protocolType, out driverDescriptor) ? driverDescriptor : null;
        }

        /// <summary>
        /// Returns a new dictionary, so callers can add or remove entries without changing the
        /// registry. The info objects themselves are shared.
        /// </summary>
        public IDictionary<Guid, DeviceDataProtocolDecriptorInfo> GetAllDescriptors()
        {
            var result = new Dictionary<Guid, DeviceDataProtocolDecriptorInfo>();

            foreach (var descriptor in _descriptors)
            {
                result.Add(descriptor.Key, descriptor.Value);
            }

            return result;
        }
    }
}

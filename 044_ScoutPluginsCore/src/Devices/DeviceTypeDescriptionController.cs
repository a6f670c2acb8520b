/*
 * Process-wide registry of device type descriptors keyed by device type Guid, created on first
 * access to Instance. When ExternalRegistrar is set, registration and removal go both to it and to
 * the local dictionary, and lookups are answered by the registrar alone. Without a registrar,
 * lookups read the local dictionary. Writes and reads of the dictionary take a private lock, and
 * GetAllDescriptors hands back a copy made under that lock.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.Description;

namespace Scout.Plugins.Core.Devices
{
    public class DeviceTypeDescriptionController
    {
        public static DeviceTypeDescriptionController Instance
        {
            get { return InstanceFactory.Value; }
        }

        #region Fields

        private static readonly Lazy<DeviceTypeDescriptionController> InstanceFactory = new Lazy<DeviceTypeDescriptionController>(() =>
        {
            return new DeviceTypeDescriptionController();
        }, isThreadSafe: true);

        private readonly Dictionary<Guid, IDeviceTypeDescriptor> _descriptors;

        private readonly object _descriptorsLock;

        #endregion

        #region Constructor

        private DeviceTypeDescriptionController()
        {
            _descriptors = new Dictionary<Guid, IDeviceTypeDescriptor>();
            _descriptorsLock = new object();
        }

        #endregion

        public void RegisterDescriptor(Guid deviceType, IDeviceTypeDescriptor descriptor)
        {
            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null) externalRegistrar.RegisterDescription(deviceType, descriptor);
            // The registrar is told before the local entry changes, so if it throws, the local
            // dictionary is left as it was.
            lock (_descriptorsLock) _descriptors[deviceType] = descriptor;
        }

        public void UnregisterDescriptor(Guid deviceType)
        {
            // Unknown Guids return early, so the registrar is not told about types this registry
            // does not hold.
            if (!_descriptors.ContainsKey(deviceType)) return;

            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null) externalRegistrar.UnregisterDescription(deviceType);
            lock (_descriptorsLock) _descriptors.Remove(deviceType);
        }

        public IDeviceTypeDescriptor GetDescriptor(Guid deviceType)
        {
            var externalRegistrar = ExternalRegistrar;
            // With a registrar set, its answer is returned even when the local dictionary holds a
            // different entry, or none, for the Guid.
            if (externalRegistrar != null) return externalRegistrar.GetDescriptor(deviceType);

            lock (_descriptorsLock)
            {
                IDeviceTypeDescriptor descriptor;
                return _descriptors.TryGetValue(deviceType, out descriptor) ? descriptor : null;
            }
        }

        public IDictionary<Guid, IDeviceTypeDescriptor> GetAllDescriptors()
        {
            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null) return externalRegistrar.GetAllDescriptors();

            var copy = new Dictionary<Guid, IDeviceTypeDescriptor>();
            // Entries are copied under the lock, so a concurrent register or unregister cannot
            // change the dictionary during enumeration.
            lock (_descriptorsLock) foreach (var pair in _descriptors) copy[pair.Key] = pair.Value;
            return copy;
        }

        /// <summary>
        /// Setting or clearing the registrar changes at once where lookups are answered from;
        /// entries registered while it was set also remain in the local dictionary.
        /// </summary>
        public IDeviceTypeDescriptionRegistrar ExternalRegistrar { get; set; }

    }
}

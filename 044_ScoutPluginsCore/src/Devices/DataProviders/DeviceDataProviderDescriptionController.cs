/*
 * Keeps one process-wide registry that maps a data provider type Guid to its descriptor, created
 * on first access to Instance. Registration and removal first forward to ExternalRegistrar when
 * one is set, then update the local dictionary. Lookups read only the local dictionary.
 * GetAllDescriptors returns a separate copy.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Devices.Description;

namespace Scout.Plugins.Core.Devices.DataProviders
{
    public class DeviceDataProviderDescriptionController
    {
        public static DeviceDataProviderDescriptionController Instance
        {
            get { return InstanceFactory.Value; }
        }

        #region Fields

        /// <summary>
        /// Lazy with isThreadSafe true runs the private constructor at most once, even if several
        /// threads read Instance at the same moment.
        /// </summary>
        private static readonly Lazy<DeviceDataProviderDescriptionController> InstanceFactory = new Lazy<DeviceDataProviderDescriptionController>(() =>
        {
            return new DeviceDataProviderDescriptionController();
        }, isThreadSafe: true);

        private readonly Dictionary<Guid, IDeviceDataProviderDescriptor> _descriptors;

        #endregion

        #region Constructor
        private DeviceDataProviderDescriptionController()
        {
            _descriptors = new Dictionary<Guid, IDeviceDataProviderDescriptor>();
        }
        #endregion

        #region Registration and Descriptors Access
        public void RegisterDescriptor(Guid dataProviderType, IDeviceDataProviderDescriptor descriptor)
        {
            // The property is read once into a local, so the null check and the call use the same
            // registrar even if the property is reassigned in between.
            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null) externalRegistrar.RegisterDescription(dataProviderType, descriptor);
            // Indexer assignment replaces an earlier descriptor for the same Guid instead of
            // throwing, so registering twice keeps the last one.
            _descriptors[dataProviderType] = descriptor;
        }

        public void UnregisterDescriptor(Guid dataProviderType)
        {
            // Unknown Guids return early, so the external registrar only hears removals for types
            // this registry holds.
            if (!_descriptors.ContainsKey(dataProviderType)) return;

            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null) externalRegistrar.UnregisterDescription(dataProviderType);
            _descriptors.Remove(dataProviderType);
        }

        public IDeviceDataProviderDescriptor GetDescriptor(Guid dataProviderType)
        {
            // A missing Guid yields null rather than an exception.
            if (!_descriptors.TryGetValue(dataProviderType, out IDeviceDataProviderDescriptor descriptor))
                return null;

            return descriptor;
        }

        public IDictionary<Guid, IDeviceDataProviderDescriptor> GetAllDescriptors()
        {
            // Entries are copied one by one into a new dictionary, so adding to or removing from
            // the result leaves the registry unchanged.
            var clone = new Dictionary<Guid, IDeviceDataProviderDescriptor>();
            foreach (var pair in _descriptors)
                clone.Add(pair.Key, pair.Value);

            return clone;
        }

        /// <summary>
        /// Optional; when null, registration and removal touch the local dictionary alone.
        /// </summary>
        public IDeviceDataProviderDescriptionRegistrar ExternalRegistrar { get; set; }

        #endregion
    }
}

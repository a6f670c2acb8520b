using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Holds one configuration serializer and one binding configuration serializer per licence
    /// type; lookups for unregistered types return null rather than throwing.
    /// </summary>
    public class LicensingSerializationController
    {
        /// <summary>
        /// Thread-safe lazy creation ensures every caller shares the single instance even when
        /// first touched concurrently.
        /// </summary>
        private static readonly Lazy<LicensingSerializationController> _lazy = new Lazy<LicensingSerializationController>(() => new LicensingSerializationController(), true);

        /// <summary>
        /// Instance of the serialization controller.
        /// </summary>
        public static LicensingSerializationController Instance { get { return _lazy.Value; } }

        private readonly ConcurrentDictionary<Guid, ILicenseConfigurationSerializer> _configSerializers;
        private readonly ConcurrentDictionary<Guid, ILicenseBindingConfigurationSerializer> _bindingConfigSerializers;

        private LicensingSerializationController()
        {
            _configSerializers = new ConcurrentDictionary<Guid, ILicenseConfigurationSerializer>();
            _bindingConfigSerializers = new ConcurrentDictionary<Guid, ILicenseBindingConfigurationSerializer>();
        }

        /// <summary>
        /// Register serializer of types of license configuration data.
        /// </summary>
        /// <param name="licenseType">Type of license.</param>
        /// <param name="configurationSerializer">Instance of the license configuration data serializer.</param>
        public void RegisterConfigurationSerializer(Guid licenseType, ILicenseConfigurationSerializer configurationSerializer)
        {
            // A null serializer is ignored rather than stored, so lookups never return a
            // registered null.
            if (configurationSerializer == null) return;
            // TryAdd keeps the first serializer registered for a licence type; a second
            // registration is silently ignored, so replacing one requires unregistering first.
            _configSerializers.TryAdd(licenseType, configurationSerializer);
        }

        /// <summary>
        /// Unregister serializer of types of license configuration data.
        /// </summary>
        /// <param name="licenseType">Type of license.</param>
        public void UnregisterConfigurationSerializer(Guid licenseType)
        {
            ILicenseConfigurationSerializer itemRemoved;
            // Removing an unregistered type is a no-op.
            _configSerializers.TryRemove(licenseType, out itemRemoved);
        }

        /// <summary>
        /// Register serializer of types of license binding configuration data.
        /// </summary>
        /// <param name="licenseType">Type of license.</param>
        /// <param name="bindingConfigurationSerializer">Instance of the license binding configuration data serializer.</param>
        public void RegisterBindingConfigurationSerializer(Guid licenseType, ILicenseBindingConfigurationSerializer bindingConfigurationSerializer)
        {
            if (bindingConfigurationSerializer == null) return;
            // As with configuration serializers, the first registration for a licence type wins
            // and later ones are dropped.
            _bindingConfigSerializers.TryAdd(licenseType, bindingConfigurationSerializer);
        }
        
        /// <summary>
        /// Unregister serializer of types of license binding configuration data.
        /// </summary>
        /// <param name="licenseType">Type of license.</param>
        public void UnregisterBindingConfigurationSerializer(Guid licenseType)
        {
            ILicenseBindingConfigurationSerializer itemRemoved;
            _bindingConfigSerializers.TryRemove(licenseType, out itemRemoved);
        }

        /// <summary>
        /// Get serializer of license configuration data that supports required type.
        /// </summary>
        /// <param name="licenseType">Type of license.</param>
        /// <returns>Instance of the license configuration data serializer.</returns>
        public ILicenseConfigurationSerializer GetConfigurationSerializer(Guid licenseType)
        {
            ILicenseConfigurationSerializer serializer;
            // Callers must check for null, which is returned when no serializer is registered for
            // the type.
            if (!_configSerializers.TryGetValue(licenseType, out serializer))
                return null;
            return serializer;
        }

        /// <summary>
        /// Get serializer of license binding configuration data that supports required type.
        /// </summary>
        /// <param name="licenseType">Type of license.</param>
        /// <returns>Instance of the license binding configuration data serializer.</returns>
        public ILicenseBindingConfigurationSerializer GetBindingConfigurationSerializer(Guid licenseType)
        {
            ILicenseBindingConfigurationSerializer serializer;
            if (!_bindingConfigSerializers.TryGetValue(licenseType, out serializer))
                return null;
            return serializer;
        }
    }
}

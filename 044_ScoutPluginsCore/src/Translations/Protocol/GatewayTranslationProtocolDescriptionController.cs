/*
 * Keeps a process-wide table of translation protocol descriptors keyed by protocol type id,
 * reached through the lazily created Instance. Registration and removal are passed on to
 * ExternalRegistrar when one is set. Lookups read only the local ConcurrentDictionary, so the
 * optional registrar never changes what GetDescriptor or GetAllDescriptors return.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Translations.Protocol
{
    /// <summary>
    /// Регистратор описаний протоколов трансляций
    /// </summary>
    public class GatewayTranslationProtocolDescriptionController
    {
        public static GatewayTranslationProtocolDescriptionController Instance
        {
            get { return InstanceFactory.Value; }
        }

        /// <summary>
        /// The Lazy is created in thread-safe mode, so concurrent first calls to Instance still
        /// build a single controller.
        /// </summary>
        private static readonly Lazy<GatewayTranslationProtocolDescriptionController> InstanceFactory =
            new Lazy<GatewayTranslationProtocolDescriptionController>(
                    () => new GatewayTranslationProtocolDescriptionController(), true);

        private readonly ConcurrentDictionary<Guid, IGatewayTranslationProtocolDescriptor>
            _descriptors;

        private GatewayTranslationProtocolDescriptionController()
        {
            _descriptors = new ConcurrentDictionary<Guid, IGatewayTranslationProtocolDescriptor>();
        }

        /// <summary>
        /// Дополнительный регистратор
        /// </summary>
        public IGatewayTranslationProtocolDescriptionRegistrar ExternalRegistrar { set; get; }

        public void RegisterDescriptor(Guid protocolTypeId,
                                      IGatewayTranslationProtocolDescriptor descriptor)
        {
            // The property is read once into a local, so a concurrent setter cannot make it null
            // between the check and the call.
            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null)
            {
                externalRegistrar.RegisterDescriptor(protocolTypeId, descriptor);
            }

            // TryAdd keeps an existing entry. A second registration for the same id is still
            // forwarded to the external registrar, but the first descriptor stays in place
            // locally.
            _descriptors.TryAdd(protocolTypeId, descriptor);
        }

        public void UnregisterDescriptor(Guid protocolTypeId)
        {
            // Ids that are not registered here return early, so the external registrar is only
            // asked to remove ids this controller holds.
            if (!_descriptors.ContainsKey(protocolTypeId))
            {
                return;
            }

            var externalRegistrar = ExternalRegistrar;
            if (externalRegistrar != null)
            {
                externalRegistrar.UnregisterDescriptor(protocolTypeId);
            }

            IGatewayTranslationProtocolDescriptor result;
            _descriptors.TryRemove(protocolTypeId, out result);
        }

        public IGatewayTranslationProtocolDescriptor GetDescriptor(Guid protocolTypeId)
        {
            IGatewayTranslationProtocolDescriptor result;
            if (!_descriptors.TryGetValue(protocolTypeId, out result))
            {
                // An unknown id gives null rather than an exception, so callers must check the
                // result.
                return null;
            }
            return result;
        }

        public IDictionary<Guid, IGatewayTranslationProtocolDescriptor> GetAllDescriptors()
        {
            var result = new Dictionary<Guid, IGatewayTranslationProtocolDescriptor>();
            // Copying into a new Dictionary gives callers a snapshot that later registrations do
            // not change and that they may modify freely. Enumerating the ConcurrentDictionary
            // does not throw if it is changed meanwhile.
            foreach (KeyValuePair<Guid, IGatewayTranslationProtocolDescriptor> channelDescription in _descriptors)
            {
                result.Add(channelDescription.Key, channelDescription.Value);
            }

            return result;
        }
    }
}

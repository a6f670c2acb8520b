/*
 * Keeps a process-wide registry of channel descriptors keyed by channel type Guid, reached through
 * the lazily created Instance. Writes are copy-on-write: each register or unregister builds a new
 * dictionary under _writeLock and then swaps the field. Readers such as GetDescriptor use
 * whichever snapshot they load without locking, and the wrapped dictionary is never modified after
 * the swap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Notifications.Channels
{
    public class NotificationChannelDescriptionController
    {
        #region Initialization

        public static NotificationChannelDescriptionController Instance { get { return InstanceFactory.Value; } }
        /// <summary>
        /// Lazy with only a factory creates the instance once, on first access to Instance, even
        /// when several threads race to it.
        /// </summary>
        private static readonly Lazy<NotificationChannelDescriptionController> InstanceFactory = new Lazy<NotificationChannelDescriptionController>(() =>
            new NotificationChannelDescriptionController());

        #endregion

        private ReadOnlyDictionary<Guid, NotificationChannelDescriptor> _descriptors;

        private readonly object _writeLock = new object();

        private NotificationChannelDescriptionController()
        {
            _descriptors = new ReadOnlyDictionary<Guid, NotificationChannelDescriptor>(
                new Dictionary<Guid, NotificationChannelDescriptor>());
        }

        public void RegisterDescriptor(Guid channelType, NotificationChannelDescriptor descriptor)
        {
            // The dictionary is swapped inside the lock, so writers lock a separate object that
            // does not change.
            lock (_writeLock)
            {
                // Registering a type that is already present replaces its descriptor, because the
                // indexer overwrites the entry.
                var descriptorsTemp = new Dictionary<Guid, NotificationChannelDescriptor>(_descriptors)
                {
                    [channelType] = descriptor
                };

                _descriptors = new ReadOnlyDictionary<Guid, NotificationChannelDescriptor>(descriptorsTemp);
            }
        }

        public void UnregisterDescriptor(Guid channelType)
        {
            // An unknown type returns early without taking the lock or copying the map.
            if (!_descriptors.ContainsKey(channelType))
            {
                return;
            }

            lock (_writeLock)
            {
                var descriptorsTemp = new Dictionary<Guid, NotificationChannelDescriptor>(_descriptors);

                if (descriptorsTemp.ContainsKey(channelType))
                {
                    descriptorsTemp.Remove(channelType);
                }

                _descriptors = new ReadOnlyDictionary<Guid, NotificationChannelDescriptor>(descriptorsTemp);
            }
        }

        public NotificationChannelDescriptor GetDescriptor(Guid channelType)
        {
            // Returns null for an unregistered type instead of throwing.
            if (!_descriptors.TryGetValue(channelType, out var descriptor))
            {
                return null;
            }
            
            return descriptor;
        }

        public IDictionary<Guid, NotificationChannelDescriptor> GetAllDescriptors()
        {
            // Returns a fresh mutable copy of the current snapshot, so callers can change it
            // without affecting the registry.
            var descriptorsTemp = new Dictionary<Guid, NotificationChannelDescriptor>();
            foreach (var descriptor in _descriptors)
            {
                descriptorsTemp.Add(descriptor.Key, descriptor.Value);
            }

            return descriptorsTemp;
        }
    }
}

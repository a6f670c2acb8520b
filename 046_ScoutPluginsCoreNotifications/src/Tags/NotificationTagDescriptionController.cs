/*
 * Keeps a process-wide registry of tag contexts keyed by trigger type, reached through the lazily
 * created Instance. Writes copy the current map, change the copy and swap in a new read-only
 * wrapper under a lock, so readers use whatever snapshot they last saw without locking.
 * Registration overwrites an earlier context for the same trigger type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Notifications.Tags
{
    public class NotificationTagDescriptionController
    {
        private static readonly Lazy<NotificationTagDescriptionController> InstanceFactory =
            new Lazy<NotificationTagDescriptionController>(() => { return new NotificationTagDescriptionController(); });

        public static NotificationTagDescriptionController Instance => InstanceFactory.Value;

        private ReadOnlyDictionary<Guid, NotificationTagContext> _descriptors;

        private readonly object _writeLock = new object();

        private NotificationTagDescriptionController()
        {
            _descriptors = new ReadOnlyDictionary<Guid, NotificationTagContext>(new Dictionary<Guid, NotificationTagContext>());
        }

        public void RegisterDescriptors(Guid triggerType, NotificationTagContext descriptors)
        {
            // A null context is ignored rather than stored, so registering null leaves any earlier
            // context for that trigger type in place.
            if (descriptors == null)
                return;

            lock (_writeLock)
            {
                var dict = new Dictionary<Guid, NotificationTagContext>(_descriptors) {[triggerType] = descriptors};
                _descriptors = new ReadOnlyDictionary<Guid, NotificationTagContext>(dict);
            }
        }

        public void UnregisterDescriptors(Guid triggerType)
        {
            // A cheap check against the current snapshot skips the copy when nothing is
            // registered; the key is checked again inside the lock because another writer may have
            // changed the map meanwhile.
            if (!_descriptors.ContainsKey(triggerType))
                return;

            lock (_writeLock)
            {
                var descriptorsDictionary = new Dictionary<Guid, NotificationTagContext>(_descriptors);

                if (descriptorsDictionary.ContainsKey(triggerType))
                    descriptorsDictionary.Remove(triggerType);

                _descriptors = new ReadOnlyDictionary<Guid, NotificationTagContext>(descriptorsDictionary);
            }
        }

        public NotificationTagContext GetDescriptors(Guid triggerType)
        {
            NotificationTagContext context;
            if (!_descriptors.TryGetValue(triggerType, out context))
                return null;

            return context;
        }
    }
}

/*
 * Keeps a process-wide registry of trigger descriptors keyed by trigger type, reached through the
 * lazily created Instance. Writers copy the current map, change the copy and publish a new
 * read-only wrapper under a lock, while readers use the current snapshot without locking.
 * Registering the same trigger type again overwrites its descriptor; a null descriptor is stored
 * as given, and GetDescriptor then returns null just as for an unknown type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Notifications.Triggers
{
    public class NotificationTriggerDescriptionController
    {
        private static readonly Lazy<NotificationTriggerDescriptionController> InstanceFactory =
            new Lazy<NotificationTriggerDescriptionController>(() => { return new NotificationTriggerDescriptionController(); });

        public static NotificationTriggerDescriptionController Instance => InstanceFactory.Value;

        private ReadOnlyDictionary<Guid, NotificationTriggerDescriptor> _descriptors;

        private readonly object _writeLock = new object();

        private NotificationTriggerDescriptionController()
        {
            _descriptors = new ReadOnlyDictionary<Guid, NotificationTriggerDescriptor>(new Dictionary<Guid, NotificationTriggerDescriptor>());
        }

        public void RegisterDescriptor(Guid triggerType, NotificationTriggerDescriptor descriptor)
        {
            // Each write replaces _descriptors, so writers lock a separate object that does not
            // change.
            lock (_writeLock)
            {
                var dict = new Dictionary<Guid, NotificationTriggerDescriptor>(_descriptors);
                dict[triggerType] = descriptor;
                _descriptors = new ReadOnlyDictionary<Guid, NotificationTriggerDescriptor>(dict);
            }
        }

        public void UnregisterDescriptor(Guid triggerType)
        {
            // Skips the copy when the key is absent from the current snapshot; the check is
            // repeated inside the lock in case another writer changed the map.
            if (!_descriptors.ContainsKey(triggerType))
                return;

            lock (_writeLock)
            {
                var dict = new Dictionary<Guid, NotificationTriggerDescriptor>(_descriptors);

                if (dict.ContainsKey(triggerType))
                    dict.Remove(triggerType);

                _descriptors = new ReadOnlyDictionary<Guid, NotificationTriggerDescriptor>(dict);
            }
        }

        public NotificationTriggerDescriptor GetDescriptor(Guid triggerType)
        {
            NotificationTriggerDescriptor descriptor;
            if (!_descriptors.TryGetValue(triggerType, out descriptor))
                return null;

            return descriptor;
        }

        public IReadOnlyDictionary<Guid, NotificationTriggerDescriptor> GetAllDescriptors()
        {
            // Returns the snapshot itself; later registrations publish a new map, so a caller's
            // reference does not change underneath it.
            return _descriptors;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Notifications.Client.Triggers
{
    /// <summary>
    /// Keeps a registry of notification trigger editors keyed by Guid, shared through one lazily
    /// created instance. Each write clones the current snapshot, applies the change and publishes a
    /// new read-only wrapper under a lock. Lookups and enumeration read the published snapshot
    /// without locking. A repeated registration replaces the earlier editor.
    /// </summary>
    public class NotificationTriggerEditController
    {
        private static readonly Lazy<NotificationTriggerEditController> InstanceFactory = new Lazy<NotificationTriggerEditController>(() => new NotificationTriggerEditController());
        public static NotificationTriggerEditController Instance => InstanceFactory.Value;

        /// <summary>
        /// This snapshot is swapped rather than edited, so enumerating it is never disturbed by a
        /// concurrent write.
        /// </summary>
        private ReadOnlyDictionary<Guid, INotificationTriggerEditor> _editors;

        private readonly object _writeLock = new object();

        private NotificationTriggerEditController()
        {
            _editors = new ReadOnlyDictionary<Guid, INotificationTriggerEditor>(new Dictionary<Guid, INotificationTriggerEditor>());
        }

        public void RegisterEditor(Guid triggerType, INotificationTriggerEditor editor)
        {
            // The snapshot changes after each write, so writers lock a separate object that does
            // not change.
            lock (_writeLock)
            {
                var dictionary = new Dictionary<Guid, INotificationTriggerEditor>(_editors)
                {
                    [triggerType] = editor
                };
                _editors = new ReadOnlyDictionary<Guid, INotificationTriggerEditor>(dictionary);
            }
        }

        public void UnregisterEditor(Guid triggerType)
        {
            // This unlocked test is a fast path for absent keys. It is repeated under the lock
            // because another writer may remove the key between the two checks.
            if(!_editors.ContainsKey(triggerType))
                return;
            lock (_writeLock)
            {
                var dictionary = new Dictionary<Guid, INotificationTriggerEditor>(_editors);
                if (dictionary.ContainsKey(triggerType))
                    dictionary.Remove(triggerType);
                _editors = new ReadOnlyDictionary<Guid, INotificationTriggerEditor>(dictionary);
            }
        }

        public INotificationTriggerEditor GetEditor(Guid triggerType)
        {
            // Returns null when the Guid has no registered editor.
            return _editors.TryGetValue(triggerType, out var editor) ? editor : null;
        }

        public IDictionary<Guid, INotificationTriggerEditor> GetAllEditors()
        {
            // Copies the entries into a new mutable dictionary, so callers can modify it freely.
            var dictionary = new Dictionary<Guid, INotificationTriggerEditor>();
            foreach (var item in _editors)
                dictionary.Add(item.Key, item.Value);
            return dictionary;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Notifications.Client.Messages
{
    /// <summary>
    /// Keeps a registry of notification message editors keyed by Guid, shared through one lazily
    /// created instance. Writers copy the current snapshot, modify the copy and publish a new
    /// read-only wrapper while holding a lock. Readers take the current snapshot without locking.
    /// Registering an existing key overwrites its editor.
    /// </summary>
    public class NotificationMessageEditController
    {
        private static readonly Lazy<NotificationMessageEditController> InstanceFactory = new Lazy<NotificationMessageEditController>(() => new NotificationMessageEditController());
        public static NotificationMessageEditController Instance => InstanceFactory.Value;

        /// <summary>
        /// This field is replaced as a whole on every write and is never mutated. A snapshot
        /// already being enumerated stays consistent.
        /// </summary>
        private ReadOnlyDictionary<Guid, INotificationMessageEditor> _editors;

        private readonly object _writeLock = new object();

        private NotificationMessageEditController()
        {
            _editors = new ReadOnlyDictionary<Guid, INotificationMessageEditor>(new Dictionary<Guid, INotificationMessageEditor>());
        }

        public void RegisterEditor(Guid triggerType, INotificationMessageEditor editor)
        {
            // The snapshot changes after each write, so writers lock a separate object that does
            // not change.
            lock (_writeLock)
            {
                var dictionary = new Dictionary<Guid, INotificationMessageEditor>(_editors)
                {
                    [triggerType] = editor
                };
                _editors = new ReadOnlyDictionary<Guid, INotificationMessageEditor>(dictionary);
            }
        }

        public void UnregisterEditor(Guid triggerType)
        {
            // This check runs without the lock as a fast path for missing keys. It is repeated
            // under the lock because a concurrent writer may have removed the key in the meantime.
            if(!_editors.ContainsKey(triggerType))
                return;
            lock (_writeLock)
            {
                var dictionary = new Dictionary<Guid, INotificationMessageEditor>(_editors);
                if (dictionary.ContainsKey(triggerType))
                    dictionary.Remove(triggerType);
                _editors = new ReadOnlyDictionary<Guid, INotificationMessageEditor>(dictionary);
            }
        }

        public INotificationMessageEditor GetEditor(Guid triggerType)
        {
            // Gives null, not an exception, when no editor is registered for the Guid.
            return _editors.TryGetValue(triggerType, out var editor) ? editor : null;
        }

        public IDictionary<Guid, INotificationMessageEditor> GetAllEditors()
        {
            // Returns a separate mutable dictionary. Edits to it do not reach the registry.
            var dictionary = new Dictionary<Guid, INotificationMessageEditor>();
            foreach (var item in _editors)
                dictionary.Add(item.Key, item.Value);
            return dictionary;
        }
    }
}

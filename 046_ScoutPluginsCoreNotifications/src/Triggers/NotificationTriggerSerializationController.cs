using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Notifications.Triggers
{
    /// <summary>
    /// Allows to manage trigger serializers.
    /// </summary>
    public class NotificationTriggerSerializationController
    {
        private static readonly Lazy<NotificationTriggerSerializationController> InstanceFactory =
            new Lazy<NotificationTriggerSerializationController>(() => { return new NotificationTriggerSerializationController(); });

        public static NotificationTriggerSerializationController Instance => InstanceFactory.Value;

        /// <summary>
        /// Same copy-on-write registry pattern as the trigger descriptor controller: the snapshot
        /// is replaced on every write.
        /// </summary>
        private ReadOnlyDictionary<Guid, INotificationTriggerConditionSerializer> _conditionSerializers = new ReadOnlyDictionary<Guid, INotificationTriggerConditionSerializer>(
            new Dictionary<Guid, INotificationTriggerConditionSerializer>());

        private readonly object _conditionSerializersLock = new object();

        /// <summary>
        /// Registers the new serializer for the specified trigger type.
        /// </summary>
        public void RegisterConditionSerializer(Guid triggerTypeId, INotificationTriggerConditionSerializer serializer)
        {
            // The lock object is a dedicated field that the write never replaces, so writers
            // exclude each other.
            lock (_conditionSerializersLock)
            {
                var dict = new Dictionary<Guid, INotificationTriggerConditionSerializer>(_conditionSerializers);
                // Registering again for the same trigger type replaces the existing serializer.
                dict[triggerTypeId] = serializer;
                _conditionSerializers = new ReadOnlyDictionary<Guid, INotificationTriggerConditionSerializer>(dict);
            }
        }

        /// <summary>
        /// Unregisters the serializer for the specified trigger type.
        /// </summary>
        public void UnregisterConditionSerializer(Guid triggerTypeId)
        {
            // Check without the lock so that an absent id does not cost a copy.
            if (!_conditionSerializers.ContainsKey(triggerTypeId))
                return;

            lock (_conditionSerializersLock)
            {
                var dict = new Dictionary<Guid, INotificationTriggerConditionSerializer>(_conditionSerializers);

                if (dict.ContainsKey(triggerTypeId))
                    dict.Remove(triggerTypeId);

                _conditionSerializers = new ReadOnlyDictionary<Guid, INotificationTriggerConditionSerializer>(dict);
            }
        }

        /// <summary>
        /// Gets serializer for the specified trigger type.
        /// </summary>
        public INotificationTriggerConditionSerializer GetConditionSerializer(Guid triggerTypeId)
        {
            INotificationTriggerConditionSerializer serializer;
            // An unregistered trigger type returns null rather than throwing.
            if (!_conditionSerializers.TryGetValue(triggerTypeId, out serializer))
                return null;

            return serializer;
        }
    }
}

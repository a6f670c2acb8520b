/*
 * Keeps two process-wide registries keyed by channel type Guid: one for channel configuration
 * serializers and one for scenario message template serializers. Each map has its own lock, so a
 * registration in one map never waits on the other. Writes build a new dictionary under the lock
 * and swap the field, while lookups read the current snapshot without locking.
 * NotificationScenarioReader takes a null lookup result as the signal to keep template bytes raw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Scout.Plugins.Core.Notifications.Channels
{
    public class NotificationChannelSerializationController
    {
        #region Initialization

        public static NotificationChannelSerializationController Instance { get { return InstanceFactory.Value; } }

        /// <summary>
        /// Lazy creates the shared instance on first access to Instance.
        /// </summary>
        private static readonly Lazy<NotificationChannelSerializationController> InstanceFactory =
            new Lazy<NotificationChannelSerializationController>(() => new NotificationChannelSerializationController());

        #endregion

        #region Init

        /// <summary>
        /// The map starts empty, so every lookup returns null until a serializer is registered for
        /// that channel type.
        /// </summary>
        private ReadOnlyDictionary<Guid, INotificationChannelConfigurationSerializer> _channelSerializers =
            new ReadOnlyDictionary<Guid, INotificationChannelConfigurationSerializer>(
                new Dictionary<Guid, INotificationChannelConfigurationSerializer>());

        /// <summary>
        /// Template serializers are kept in a separate map, so a channel type can have a
        /// configuration serializer without a template serializer, or the reverse.
        /// </summary>
        private ReadOnlyDictionary<Guid, INotificationChannelMessageTemplateSerializer> _scenarioSerializers =
            new ReadOnlyDictionary<Guid, INotificationChannelMessageTemplateSerializer>(
                new Dictionary<Guid, INotificationChannelMessageTemplateSerializer>());

        private readonly object _channelSerializersLock = new object();

        private readonly object _scenarioSerializersLock = new object();

        #endregion

        public void RegisterChannelConfigurationSerializer(Guid channelTypeId, INotificationChannelConfigurationSerializer serializer)
        {
            // The lock is a dedicated object that the write never replaces, so writers exclude
            // each other.
            lock (_channelSerializersLock)
            {
                var serializersTemp = new Dictionary<Guid, INotificationChannelConfigurationSerializer>(_channelSerializers);
                // A second registration for the same channelTypeId replaces the first.
                serializersTemp[channelTypeId] = serializer;

                _channelSerializers = new ReadOnlyDictionary<Guid, INotificationChannelConfigurationSerializer>(serializersTemp);
            }
        }

        public void RegisterScenarioChannelSettingsSerializer(Guid channelTypeId, INotificationChannelMessageTemplateSerializer serializer)
        {
            // Uses the same copy-on-write pattern as the configuration map, under the template
            // map's own lock.
            lock (_scenarioSerializersLock)
            {
                var serializersTemp = new Dictionary<Guid, INotificationChannelMessageTemplateSerializer>(_scenarioSerializers);
                serializersTemp[channelTypeId] = serializer;

                _scenarioSerializers = new ReadOnlyDictionary<Guid, INotificationChannelMessageTemplateSerializer>(serializersTemp);
            }
        }

        public void UnregisterChannelConfigurationSerializer(Guid channelTypeId)
        {
            // An unregistered id returns at once without locking or copying the map.
            if (!_channelSerializers.ContainsKey(channelTypeId))
            {
                return;
            }

            lock (_channelSerializersLock)
            {
                var serializersTemp = new Dictionary<Guid, INotificationChannelConfigurationSerializer>(_channelSerializers);
                if (serializersTemp.ContainsKey(channelTypeId))
                {
                    serializersTemp.Remove(channelTypeId);
                }

                _channelSerializers = new ReadOnlyDictionary<Guid, INotificationChannelConfigurationSerializer>(serializersTemp);
            }
        }

        public void UnregisterScenarioChannelSettingsSerializer(Guid channelTypeId)
        {
            // Uses the same early return as for configuration serializers; the copy below is made
            // only for ids present at this check.
            if (!_scenarioSerializers.ContainsKey(channelTypeId))
            {
                return;
            }

            lock (_scenarioSerializersLock)
            {
                var serializersTemp = new Dictionary<Guid, INotificationChannelMessageTemplateSerializer>(_scenarioSerializers);
                if (serializersTemp.ContainsKey(channelTypeId))
                {
                    serializersTemp.Remove(channelTypeId);
                }

                _scenarioSerializers = new ReadOnlyDictionary<Guid, INotificationChannelMessageTemplateSerializer>(serializersTemp);
            }
        }

        public INotificationChannelConfigurationSerializer GetChannelConfigurationSerializer(Guid channelTypeId)
        {
            // Returns null for an unregistered id, and callers decide whether that is an error or
            // a raw fallback.
            if (!_channelSerializers.TryGetValue(channelTypeId, out var serializer))
            {
                return null;
            }

            return serializer;
        }

        public INotificationChannelMessageTemplateSerializer GetScenarioChannelSettingsSerializer(Guid channelTypeId)
        {
            // NotificationScenarioReader relies on this null result to keep a template as a
            // NotificationChannelMessageRawTemplate.
            if (!_scenarioSerializers.TryGetValue(channelTypeId, out var serializer))
            {
                return null;
            }

            return serializer;
        }
    }
}

/*
 * Reads a logic rule condition from its nullable versioned record and supports two layouts.
 * ReadCondition picks the layout by the version byte. Version 1 holds the minimum event duration,
 * the unit, geofence and time filters, and the name string; version 2 appends an activation filter
 * after the name. Nested filters go through the shared common reader via CustomSerializer, while
 * the name is read directly from the stream.
 */
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.LogicRule.Serialization
{
    public class CoreNotificationTriggerLogicRuleReader : ICustomReader<INotificationTriggerCondition>
    {
        /// <summary>
        /// One common reader instance is reused for every nested filter this reader reads.
        /// </summary>
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadCondition);
        }

        [NotNull]
        private CoreNotificationTriggerLogicRuleCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Version 2 is what the writer currently emits, and version 1 data stays readable; a
            // byte of 0 or 3 throws SerializationException.
            if (version == 1) return ReadConditionV1(stream);
            if (version == 2) return ReadConditionV2(stream);
            throw new SerializationException();
        }

        [NotNull]
        private CoreNotificationTriggerLogicRuleCondition ReadConditionV1(DeserializationStream stream)
        {
            // The order is fixed by the writer: duration, unit, geofence, time, then name. Reading
            // any item out of order would misalign every later read.
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var nameFilter = stream.ReadString();

            // Опция недоступна в старой версии условия, всегда выключена
            var activationFilter = new CoreNotificationTriggerActivationFilterCondition(false);

            return new CoreNotificationTriggerLogicRuleCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter, nameFilter, activationFilter);
        }

        [NotNull]
        private CoreNotificationTriggerLogicRuleCondition ReadConditionV2(DeserializationStream stream)
        {
            // Up to the name string this layout is identical to version 1.
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var nameFilter = stream.ReadString();
            // The activation filter is the only field added in version 2, and it comes after the
            // name string, matching the writer.
            var activationFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerActivationFilterCondition>(_commonReader, stream);
            return new CoreNotificationTriggerLogicRuleCondition(minEventDuration,
                                                                 unitFilter,
                                                                 geofenceFilter,
                                                                 timeFilter,
                                                                 nameFilter,
                                                                 activationFilter);
        }
    }
}

/*
 * Rebuilds a power condition from a stream: the nullable, versioned wrapper is read first, then
 * the four filter parts in the writer's order.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Power.Serialization
{
    public class CoreNotificationTriggerPowerReader : ICustomReader<INotificationTriggerCondition>
    {
        /// <summary>
        /// One common reader per instance, used for all four filter parts.
        /// </summary>
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerPowerCondition>(ReadCondition);
        }

        /// <summary>
        /// Only version 1 has a known layout; any other version byte throws SerializationException.
        /// </summary>
        private CoreNotificationTriggerPowerCondition ReadCondition(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadConditionV1(stream);

            throw new SerializationException();
        }

        /// <summary>
        /// Reads the unit, geofence, time and then minimum-duration filters through the common
        /// reader. This sequence mirrors WriteCondition and must stay in step with it, while the
        /// constructor takes minimum duration first.
        /// </summary>
        private CoreNotificationTriggerPowerCondition ReadConditionV1(DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            return new CoreNotificationTriggerPowerCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter);
        }
    }
}

/*
 * Rebuilds a satellite-count condition from a stream. It reads the nullable, versioned wrapper and
 * then, for version 1, three filters, an integer count and the minimum-duration filter.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Satellites.Serialization
{
    public class CoreNotificationTriggerSatellitesReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerSatellitesCondition>(ReadCondition);
        }

        /// <summary>
        /// Version 1 is the only known layout; other version bytes throw SerializationException.
        /// </summary>
        private CoreNotificationTriggerSatellitesCondition ReadCondition(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadConditionV1(stream);

            throw new SerializationException();
        }

        /// <summary>
        /// Unlike the power and distance layouts, the count sits between the time filter and the
        /// minimum-duration filter, matching the writer's order. Reading it anywhere else would
        /// shift every following field. The constructor then takes the count first and the filters
        /// in its own order.
        /// </summary>
        private CoreNotificationTriggerSatellitesCondition ReadConditionV1(DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minSatelliteCount = stream.ReadInt32();
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            return new CoreNotificationTriggerSatellitesCondition(minSatelliteCount, minEventDuration, unitFilter, geofenceFilter, timeFilter);
        }
    }
}

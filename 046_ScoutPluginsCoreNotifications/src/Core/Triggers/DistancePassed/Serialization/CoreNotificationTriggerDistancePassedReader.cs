/*
 * Rebuilds a distance-passed condition from a stream. It reads the nullable, versioned wrapper
 * first and then the body field by field, in the order the matching writer uses.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.DistancePassed.Serialization
{
    public class CoreNotificationTriggerDistancePassedReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerDistancePassedCondition>(ReadCondition);
        }

        /// <summary>
        /// Dispatches on the version byte taken from the stream. Only version 1 is understood, and
        /// any other value throws SerializationException instead of guessing at a layout.
        /// </summary>
        private CoreNotificationTriggerDistancePassedCondition ReadCondition(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadConditionV1(stream);

            throw new SerializationException();
        }

        /// <summary>
        /// Reads the unit, geofence, time and minimum-duration filters through the common reader,
        /// then the distance as a double, the parking time and the flag. The stream carries no
        /// field names, so this order must match WriteCondition exactly. It differs from the
        /// constructor's argument order, where minimum duration comes first.
        /// </summary>
        private CoreNotificationTriggerDistancePassedCondition ReadConditionV1(DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var distanceKm = stream.ReadDouble();
            var minParkingTime = stream.ReadTimeSpan();
            var useMinParkingTimeFromFilterSettings = stream.ReadBoolean();
            return new CoreNotificationTriggerDistancePassedCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter, distanceKm, minParkingTime, useMinParkingTimeFromFilterSettings);
        }
    }
}

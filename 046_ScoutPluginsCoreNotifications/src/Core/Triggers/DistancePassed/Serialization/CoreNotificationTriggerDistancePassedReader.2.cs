/*
 * Rebuilds a distance-passed trigger condition from a versioned stream. Read hands ReadCondition
 * to the stream helper, which supplies the version byte. Only version 1 is understood, and its
 * layout is four common filter blocks followed by three scalar values. Each filter block is
 * decoded by one shared common reader.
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

        private CoreNotificationTriggerDistancePassedCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Any version other than 1 throws SerializationException, so a newer or damaged
            // payload is rejected rather than misread.
            if (version == 1)
            {
                return ReadConditionV1(stream);
            }
            throw new SerializationException();
        }

        private CoreNotificationTriggerDistancePassedCondition ReadConditionV1(DeserializationStream stream)
        {
            // The layout is fixed: unit, geofence, time and minimum-duration filters, then a
            // double, a TimeSpan and a bool. Reordering any read shifts every later field.
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            var distanceKilometers = stream.ReadDouble();
            var timeout = stream.ReadTimeSpan();
            var ignoreIgnition = stream.ReadBoolean();

            // The constructor takes minEventDuration first, unlike the stream order, so the
            // arguments are placed by name rather than by the order they were read.
            return new CoreNotificationTriggerDistancePassedCondition(
                minEventDuration,
                unitFilter,
                geofenceFilter,
                timeFilter,
                distanceKilometers,
                timeout,
                ignoreIgnition);
        }
    }
}

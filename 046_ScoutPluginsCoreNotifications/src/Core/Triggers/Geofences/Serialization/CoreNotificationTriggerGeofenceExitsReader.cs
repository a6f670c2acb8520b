/*
 * Restores a geofence-exit condition from a stream, accepting version 1 and version 2 layouts.
 * ReadNullableClassWithVersion passes the stored version byte to ReadCondition, which picks the
 * layout. Both layouts begin with unit and time filters, then a raw geofence filter that also
 * returns the transition flag. Version 2 adds a minimum event duration after it.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Geofences;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences.Serialization
{
    public class CoreNotificationTriggerGeofenceExitsReader
        : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader =
            new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerGeofenceExitsCondition>(
                ReadCondition
                );
        }

        private CoreNotificationTriggerGeofenceExitsCondition ReadCondition(
            DeserializationStream stream,
            byte version)
        {
            // Versions are tried newest first; any other value throws a SerializationException,
            // here without a message.
            if (version == 2)
            {
                return ReadConditionV2(stream);
            }
            if (version == 1)
            {
                return ReadConditionV1(stream);
            }
            throw new SerializationException();
        }

        private CoreNotificationTriggerGeofenceExitsCondition ReadConditionV1(
            DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(
                _commonReader, stream);
            var timeFilter =
                CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(
                    _commonReader, stream);

            // Filled by ReadRawGeofenceFilter through its out parameter alongside the geofence
            // filter.
            bool transitionRequired;
            var rawGeofenceFilter = _commonReader.ReadRawGeofenceFilter(stream, out transitionRequired);
            // No minimum duration exists in version 1, so null is passed to the constructor.
            return new CoreNotificationTriggerGeofenceExitsCondition(
                transitionRequired, rawGeofenceFilter, unitFilter, timeFilter, null);
        }

        /// <summary>
        /// The first three reads follow the same order as version 1, so only the final minimum
        /// duration read separates the layouts.
        /// </summary>
        private CoreNotificationTriggerGeofenceExitsCondition ReadConditionV2(
            DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(
                _commonReader, stream);
            var timeFilter =
                CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(
                    _commonReader, stream);
            bool transitionRequired;
            var rawGeofenceFilter = _commonReader.ReadRawGeofenceFilter(stream, out transitionRequired);
            // Read last because the Exits writer emits the minimum duration after the raw geofence
            // filter.
            var minEventDuration = CustomSerializer.Instance
                .Deserialize<CoreNotificationTriggerMinEventDurationCondition>(
                   _commonReader,
                   stream);

            return new CoreNotificationTriggerGeofenceExitsCondition(
                transitionRequired, rawGeofenceFilter, unitFilter, timeFilter, minEventDuration);
        }
    }
}

/*
 * Restores a geofence-entry condition from a stream in either of two layouts.
 * ReadNullableClassWithVersion supplies the stored version byte to ReadCondition. ReadCondition
 * sends version 2 and version 1 to their own readers and throws for anything else. Both layouts
 * read unit and time filters, then the raw geofence filter with its transition flag; only version
 * 2 follows with a minimum event duration.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Geofences;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences.Serialization
{
    public class CoreNotificationTriggerGeofenceEntersReader
        : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader =
            new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerGeofenceEntersCondition>(
                ReadCondition
                );
        }

        private CoreNotificationTriggerGeofenceEntersCondition ReadCondition(
            DeserializationStream stream,
            byte version)
        {
            // Version 2 is checked first. An unknown version throws with the version in the
            // message, so the rejected value shows in the error.
            if (version == 2)
            {
                return ReadConditionV2(stream);
            }
            if (version == 1)
            {
                return ReadConditionV1(stream);
            }
            throw new SerializationException(string.Format("version={0}", version));
        }

        private CoreNotificationTriggerGeofenceEntersCondition ReadConditionV1(
            DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(
                _commonReader, stream);
            var timeFilter =
                CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(
                    _commonReader, stream);

            bool transitionRequired;
            // The transition flag comes back through the out parameter from the same raw read that
            // yields the geofence filter.
            var rawGeofenceFilter = _commonReader.ReadRawGeofenceFilter(stream, out transitionRequired);
            // Version 1 has no minimum duration on the stream, so null is passed and the condition
            // carries none.
            return new CoreNotificationTriggerGeofenceEntersCondition(
                transitionRequired, rawGeofenceFilter, unitFilter, timeFilter, null);
        }

        private CoreNotificationTriggerGeofenceEntersCondition ReadConditionV2(
            DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(
                _commonReader, stream);
            var timeFilter =
                CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(
                    _commonReader, stream);
            bool transitionRequired;
            var rawGeofenceFilter = _commonReader.ReadRawGeofenceFilter(stream, out transitionRequired);
            // Read after the geofence filter, matching where the Enters writer puts it for version
            // 2.
            var minEventDuration = CustomSerializer.Instance
                .Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            return new CoreNotificationTriggerGeofenceEntersCondition(
                transitionRequired, rawGeofenceFilter, unitFilter, timeFilter, minEventDuration);
        }
    }
}

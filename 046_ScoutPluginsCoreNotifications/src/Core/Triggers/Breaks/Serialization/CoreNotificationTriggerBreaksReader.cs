/*
 * Reads a break trigger condition in either stored layout. Version 2 holds the unit filter, time
 * filter, minimum event duration and geofence filter, in that order. Version 1 holds only the
 * first three, so a geofence filter with mode None and an empty set is built for it. Any other
 * version throws SerializationException.
 */
using System.Runtime.Serialization;

using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Breaks.Serialization
{
    public class CoreNotificationTriggerBreaksReader : ICustomReader<INotificationTriggerCondition>
    {
        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerBreaksCondition>(ReadCondition);
        }

        private CoreNotificationTriggerBreaksCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Each check matches one exact version, so the order of the two checks does not change
            // the result.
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

        /// <summary>
        /// The version 1 layout has no geofence entry, so reading stops after the minimum event
        /// duration and nothing past it is consumed.
        /// </summary>
        private CoreNotificationTriggerBreaksCondition ReadConditionV1(DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);

            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            // Stands in for the missing entry with mode None and an empty ReadOnlySet<int>, so
            // GeofenceFilter is never left null for version 1 data.
            var geofenceFilter = new CoreNotificationTriggerGeofenceFilterCondition(
                CoreNotificationTriggerGeofenceFilterConditionMode.None,
                new ReadOnlySet<int>());

            // The constructor takes minEventDuration first, which differs from the order the
            // fields are read.
            return new CoreNotificationTriggerBreaksCondition(
                minEventDuration,
                unitFilter,
                geofenceFilter,
                timeFilter);
        }

        private CoreNotificationTriggerBreaksCondition ReadConditionV2(DeserializationStream stream)
        {
            // The field order must match CoreNotificationTriggerBreaksWriter.WriteCondition
            // exactly. The geofence filter comes last, after the version 1 fields, not in the
            // constructor's argument order.
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);

            return new CoreNotificationTriggerBreaksCondition(
                minEventDuration,
                unitFilter,
                geofenceFilter,
                timeFilter);
        }

        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();
    }
}

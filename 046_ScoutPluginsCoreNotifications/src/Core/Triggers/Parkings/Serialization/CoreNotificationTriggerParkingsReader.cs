/*
 * Reads a parking trigger condition in the versioned format produced by
 * CoreNotificationTriggerParkingsWriter. The stream helper passes the version byte to
 * ReadCondition, which accepts only the writer's Version. The four filter parts are then decoded
 * in turn through one shared common reader.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Parkings.Serialization
{
    public class CoreNotificationTriggerParkingsReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerParkingsCondition>(ReadCondition);
        }

        private CoreNotificationTriggerParkingsCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Only the writer's Version constant (1) is accepted; any other version throws
            // SerializationException.
            if (version == CoreNotificationTriggerParkingsWriter.Version)
            {
                return ReadConditionV1(stream);
            }
            throw new SerializationException();
        }

        private CoreNotificationTriggerParkingsCondition ReadConditionV1(DeserializationStream stream)
        {
            // The read order is unit, geofence, time, then minimum duration, mirroring the writer.
            // Swapping two reads would hand one filter's bytes to another filter's decoder.
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            // The values are rearranged here because the constructor expects the minimum duration
            // first.
            return new CoreNotificationTriggerParkingsCondition(
                minEventDuration,
                unitFilter,
                geofenceFilter, 
                timeFilter);
        }
    }
}

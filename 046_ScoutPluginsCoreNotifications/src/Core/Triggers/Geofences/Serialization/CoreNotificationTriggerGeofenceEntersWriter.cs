/*
 * Writes a geofence-entry condition as version 2. The nullable-with-version wrapper records the
 * version. WriteCondition then writes unit and time filters, the raw geofence filter with the
 * transition flag, and the minimum duration.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Geofences;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Geofences.Serialization
{
    public class CoreNotificationTriggerGeofenceEntersWriter
        : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Must match a branch in the Enters reader; changing the layout needs a new number and a
        /// matching read path.
        /// </summary>
        public const int Version = 2;
        
        private readonly CoreNotificationTriggerCommonWriter _commonWriter =
            new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // Any condition of another type becomes null through as before it reaches the stream.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerGeofenceEntersCondition,
                Version, WriteCondition);
        }

        private void WriteCondition(
            SerializationStream stream,
            CoreNotificationTriggerGeofenceEntersCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            _commonWriter.WriteRawGeofenceFilter(stream, condition.GeofenceFilter, 
                condition.IsTransitionRequired);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
        }
    }
}

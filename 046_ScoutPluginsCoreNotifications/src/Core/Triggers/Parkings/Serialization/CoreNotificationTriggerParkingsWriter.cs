/*
 * Writes a parking trigger condition as a versioned payload of four filter blocks. The stream
 * helper writes Version, then calls WriteCondition, which serialises each part through the shared
 * common writer.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Parkings.Serialization
{
    public class CoreNotificationTriggerParkingsWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// The reader checks against this value, so a layout change must go with a new version and
        /// a matching reader branch.
        /// </summary>
        public const int Version = 1;
        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // Input of any other condition type is cast to null before it reaches the helper.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerParkingsCondition, Version, WriteCondition);
        }

        /// <summary>
        /// The order unit, geofence, time, minimum duration is the on-stream layout that the reader
        /// depends on.
        /// </summary>
        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerParkingsCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
        }
    }
}

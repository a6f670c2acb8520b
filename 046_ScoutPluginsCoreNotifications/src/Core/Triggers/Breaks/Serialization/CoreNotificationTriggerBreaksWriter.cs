/*
 * Writes a break trigger condition in the version 2 layout, wrapped by the stream helper as a
 * nullable class with its version. CoreNotificationTriggerBreaksReader reads this back and also
 * still accepts the older version 1 layout.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Breaks.Serialization
{
    public class CoreNotificationTriggerBreaksWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Changing this needs a matching branch in
        /// CoreNotificationTriggerBreaksReader.ReadCondition, which only accepts 1 and 2.
        /// </summary>
        public const int Version = 2;

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // Because of "as", any other condition type is passed on as null.
            stream.WriteNullableClassWithVersion(
                data as CoreNotificationTriggerBreaksCondition,
                Version,
                WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerBreaksCondition condition)
        {
            // Fields are written as unit, time, minimum duration, then geofence, which is exactly
            // the order the reader's version 2 path expects.
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);

            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
        }

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();
    }
}

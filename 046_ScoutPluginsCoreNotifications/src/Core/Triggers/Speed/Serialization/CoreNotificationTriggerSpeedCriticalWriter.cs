/*
 * Stores a CoreNotificationTriggerSpeedCriticalCondition as a nullable, versioned record in the
 * layout that CoreNotificationTriggerSpeedCriticalReader expects, field for field.
 */
using System;

using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed.Serialization
{
    public class CoreNotificationTriggerSpeedCriticalWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Sent with each record. Because the reader only accepts 1, any layout change needs a new
        /// value and a reader branch for it.
        /// </summary>
        public const int Version = 1;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // A condition of another type becomes null through the cast and is handed to the
            // nullable write as null.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerSpeedCriticalCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerSpeedCriticalCondition condition)
        {
            // Writes unit, time and duration filters via the common writer, in the same order the
            // reader decodes them.
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
            // A missing safe-driving filter is written as a null id plus an empty set, keeping the
            // stream layout fixed for the reader.
            stream.WriteNullable(condition.SafeDrivingFilter?.SafeDrivingProfileId, stream.Write);
            stream.WriteCollection(condition.SafeDrivingFilter?.SpeedProfileIds ?? new ReadOnlySet<int>(), stream.Write);
        }
    }
}

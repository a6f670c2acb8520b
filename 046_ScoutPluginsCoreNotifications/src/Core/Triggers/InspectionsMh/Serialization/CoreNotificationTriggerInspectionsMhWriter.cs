/*
 * Writes the motorhour inspection condition as a nullable record tagged with Version. The two
 * counts come first and the unit filter last, written through the shared common writer.
 */
using System;
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.InspectionsMh.Serialization
{
    public sealed class CoreNotificationTriggerInspectionsMhWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// The reader accepts only version 1, so raising this number without adding a matching read
        /// branch makes new records unreadable.
        /// </summary>
        public const int Version = 1;
        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, [CanBeNull] INotificationTriggerCondition data)
        {
            // Other condition types become null through the as cast.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerInspectionsMhCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerInspectionsMhCondition condition)
        {
            stream.Write(condition.MotorhoursBetweenInspections);
            stream.Write(condition.MotorhoursUntilNextInspection);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
        }
    }
}

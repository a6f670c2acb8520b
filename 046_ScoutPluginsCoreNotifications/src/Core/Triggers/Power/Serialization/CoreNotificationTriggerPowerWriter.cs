/*
 * Writes a power condition as a nullable, versioned record whose body is the four filter parts,
 * written through the common writer.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Power.Serialization
{
    public class CoreNotificationTriggerPowerWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Written with every record. The reader rejects anything but 1, so a changed body layout
        /// needs a new number and a matching reader branch.
        /// </summary>
        public const int Version = 1;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // A condition of any other type turns into null through the as cast before being
            // written.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerPowerCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerPowerCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
        }
    }
}

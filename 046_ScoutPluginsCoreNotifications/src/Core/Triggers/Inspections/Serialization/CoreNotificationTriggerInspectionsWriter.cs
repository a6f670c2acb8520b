/*
 * Serialises an inspection trigger condition as a versioned payload. The stream helper writes the
 * Version and then calls WriteCondition, which emits both mileages and the unit filter in the
 * order the reader expects.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Inspections.Serialization
{
    public sealed class CoreNotificationTriggerInspectionsWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// The reader compares incoming versions against this constant. Changing the layout without
        /// changing it would break reading of stored data.
        /// </summary>
        public const int Version = 1;
        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // The `as` cast means a condition of any other type reaches the helper as null.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerInspectionsCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerInspectionsCondition condition)
        {
            // Two Int32 mileages come first, then the unit filter through the common writer. The
            // reader relies on this order.
            stream.Write(condition.MileageBetweenInspectionsKm);
            stream.Write(condition.MileageUntilNextInspectionKm);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
        }
    }
}

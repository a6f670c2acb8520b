/*
 * Writes an alarm trigger condition as version 1. The stream helper wraps it as a nullable class
 * tagged with the version, and the three shared filters follow in unit, geofence, time order,
 * which CoreNotificationTriggerAlarmsReader reads back.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Alarms.Serialization
{
    public class CoreNotificationTriggerAlarmsWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Must match the version that CoreNotificationTriggerAlarmsReader accepts, and it only
        /// accepts 1.
        /// </summary>
        public const int Version = 1;

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            stream.WriteNullableClassWithVersion(
                data as CoreNotificationTriggerAlarmsCondition,
                Version,
                WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerAlarmsCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
        }

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();
    }
}

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor.Serialization
{
    public class CoreNotificationTriggerUniSensorWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// The reader's switch must have a case for this number, or reading fails with
        /// SerializationException.
        /// </summary>
        public const int Version = 4;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        /// <summary>
        /// Writes version 4 of the uni-sensor layout that the reader's ReadConditionV4 expects.
        /// </summary>
        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // Data of any other condition type becomes null through the cast and is written on the
            // nullable path.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerUniSensorCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerUniSensorCondition condition)
        {
		    // The field order here defines the stream layout and must stay in step with the
		    // reader.
		    CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            // Converted to a nullable ushort so the reader's ReadNullable(ReadUInt16) reads it
            // back; a null filter stays null.
            stream.WriteNullable(condition.SensorTypeFilter.HasValue ? (ushort?)condition.SensorTypeFilter.Value : null, stream.Write);
		    stream.Write(condition.NameFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.ActivationFilter);
        }
    }
}

/*
 * Encodes a NotificationTriggerDto under version 1, the only version NotificationTriggerReader
 * accepts. It writes the trigger type Guid, then the condition as a byte array produced by the
 * serializer registered for that type. Raw conditions are written as their stored bytes.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;


namespace Scout.Plugins.Core.Notifications.Api.v0.Triggers.Serialization
{
    public class NotificationTriggerWriter : ICustomWriter<NotificationTriggerDto>
    {
        public const int Version = 1;

        public void Write(SerializationStream stream, NotificationTriggerDto data) =>
            stream.WriteNullableClassWithVersion(data, Version, WriteNotificationTrigger);

        private static void WriteNotificationTrigger(SerializationStream stream, NotificationTriggerDto trigger)
        {
            stream.Write(trigger.TriggerType);
            stream.WriteNullableClass(trigger.Condition,
                (condition) => WriteTriggerCondition(stream, trigger.TriggerType, condition));
        }

        private static void WriteTriggerCondition(SerializationStream stream, Guid triggerType, INotificationTriggerCondition condition)
        {
            // Raw conditions skip the serializer lookup, so a trigger whose type has no registered
            // serializer can still be written after it was read.
            var rawCondition = condition as NotificationTriggerRawCondition;
            if (rawCondition != null)
            {
                stream.Write(rawCondition.Data);
                return;
            }
            
            var serializer = NotificationTriggerSerializationController.Instance.GetConditionSerializer(triggerType);
            // Unlike the reader, which falls back to raw bytes, the writer needs a registered
            // serializer for any typed condition.
            if (serializer == null)
            {
                throw new SerializationException(
                    $"Trigger condition writer for type {triggerType} is not registered.");
            }

            var customWriter = serializer.GetWriter();
            if (customWriter == null)
            {
                throw new SerializationException(
                    $"Trigger condition writer for type {triggerType} is not registered.");
            }

            // The condition is serialized into its own buffer and then written as one byte array,
            // matching the reader's ReadByteArray followed by a separate Deserialize.
            var conditionData = CustomSerializer.Instance.Serialize(customWriter, condition).ToByteArray();
            stream.Write(conditionData);
        }
    }
}

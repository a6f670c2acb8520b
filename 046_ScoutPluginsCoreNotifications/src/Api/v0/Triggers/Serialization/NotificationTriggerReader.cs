/*
 * Decodes a NotificationTriggerDto written by NotificationTriggerWriter and accepts only version
 * 1. The trigger type Guid comes first, followed by an optional condition blob. The Guid selects
 * the condition serializer registered in NotificationTriggerSerializationController, and without
 * one the blob is kept raw.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;


namespace Scout.Plugins.Core.Notifications.Api.v0.Triggers.Serialization
{
    public class NotificationTriggerReader : ICustomReader<NotificationTriggerDto>
    {
        public NotificationTriggerDto Read(DeserializationStream stream) =>
            stream.ReadNullableClassWithVersion(ReadTrigger);
            
        private static NotificationTriggerDto ReadTrigger(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadTriggerV1(stream);
            }

            throw new SerializationException();
        }

        private static NotificationTriggerDto ReadTriggerV1(DeserializationStream stream)
        {
            var triggerType = stream.ReadGuid();
            // The condition lambda captures triggerType, which is why the Guid must be read before
            // it.
            var condition = stream.ReadNullableClass(() => ReadTriggerCondition(stream, triggerType));

            return new NotificationTriggerDto(triggerType, condition);
        }
        
        private static INotificationTriggerCondition ReadTriggerCondition(DeserializationStream stream, Guid triggerType)
        {
            var conditionData = stream.ReadByteArray();
            var serializer = NotificationTriggerSerializationController.Instance.GetConditionSerializer(triggerType);
            if (serializer == null)
            {
                // Keeping the bytes lets NotificationTriggerWriter write them back as they were
                // read when no serializer is registered.
                return new NotificationTriggerRawCondition(conditionData);
            }

            var customReader = serializer.GetReader();
            // A registered serializer that returns no reader is an error rather than a fallback to
            // raw bytes.
            if (customReader == null)
            {
                throw new SerializationException(
                    $"Notification trigger reader for type {triggerType} is not registered.");
            }

            return CustomSerializer.Instance.Deserialize<INotificationTriggerCondition>(customReader, conditionData);
        }
    }
}

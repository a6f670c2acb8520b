/*
 * Deserialises an inspection trigger condition written by
 * CoreNotificationTriggerInspectionsWriter. The accepted version is taken from the writer's
 * Version constant, so the two stay in step. The payload is read as two Int32 mileages followed by
 * a unit filter decoded through the shared common reader.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Inspections.Serialization
{
    public sealed class CoreNotificationTriggerInspectionsReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerInspectionsCondition>(ReadCondition);
        }

        private CoreNotificationTriggerInspectionsCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Only the writer's current Version (1) is accepted. Any other byte throws
            // SerializationException.
            if (version == CoreNotificationTriggerInspectionsWriter.Version)
            {
                return ReadConditionV1(stream);
            }
            throw new SerializationException();
        }

        private CoreNotificationTriggerInspectionsCondition ReadConditionV1(DeserializationStream stream)
        {
            // The read order must match WriteCondition exactly: the between-inspections mileage,
            // then the until-next mileage, then the unit filter.
            var mileageBetweenInspectionsKm = stream.ReadInt32();
            var mileageUntilNextInspectionKm = stream.ReadInt32();
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);

            return new CoreNotificationTriggerInspectionsCondition(
                mileageBetweenInspectionsKm,
                mileageUntilNextInspectionKm,
                unitFilter);
        }
    }
}

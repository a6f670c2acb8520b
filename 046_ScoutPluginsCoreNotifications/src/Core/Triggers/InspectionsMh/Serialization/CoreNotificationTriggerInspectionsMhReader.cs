/*
 * Reads a motorhour inspection condition written by the matching writer. The stream's nullable
 * versioned wrapper supplies the version byte and ReadCondition dispatches on it. The version 1
 * layout is two Int32 counts followed by a unit filter read through the shared common reader.
 */
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.InspectionsMh.Serialization
{
    public sealed class CoreNotificationTriggerInspectionsMhReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadCondition);
        }

        [NotNull]
        private CoreNotificationTriggerInspectionsMhCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Only version 1 is known; any other byte, such as 2, ends in a SerializationException
            // instead of guessing at a layout.
            if (version == 1) return ReadConditionV1(stream);
            throw new SerializationException();
        }

        [NotNull]
        private CoreNotificationTriggerInspectionsMhCondition ReadConditionV1(DeserializationStream stream)
        {
            // Reads must follow the writer's order: the interval count first, then the count until
            // the next inspection, then the filter.
            var motorhoursBetweenInspections = stream.ReadInt32();
            var motorhoursUntilNextInspection = stream.ReadInt32();
            var unitFilter = CustomSerializer.Instance?.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            return new CoreNotificationTriggerInspectionsMhCondition(motorhoursBetweenInspections, motorhoursUntilNextInspection, unitFilter);
        }
    }
}

/*
 * Decodes a CoreNotificationTriggerSpeedCriticalCondition written by
 * CoreNotificationTriggerSpeedCriticalWriter. ReadNullableClassWithVersion reads the wrapper and
 * hands the version to ReadCondition, and only version 1 is understood. The read order here must
 * track the writer's field order exactly.
 */
using System.Runtime.Serialization;

using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed.Serialization
{
    public class CoreNotificationTriggerSpeedCriticalReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerSpeedCriticalCondition>(ReadCondition);
        }

        private CoreNotificationTriggerSpeedCriticalCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Matches CoreNotificationTriggerSpeedCriticalWriter.Version. An unknown version
            // raises SerializationException.
            if (version == 1)
                return ReadConditionV1(stream);

            throw new SerializationException();
        }

        private CoreNotificationTriggerSpeedCriticalCondition ReadConditionV1(DeserializationStream stream)
        {
            // The three common filters come first, each through the shared common reader: unit,
            // time, then minimum duration.
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDurationFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            // Reads the optional safe-driving profile id and then the speed profile ids, which are
            // wrapped in a read-only set.
            var safeDrivingId = stream.ReadNullable(stream.ReadInt32);
            var speedProfileIds = new ReadOnlySet<int>(stream.ReadCollection(stream.ReadInt32));

            // The safe-driving filter is always non-null after reading, even if the writer had
            // none and stored a null id with an empty set.
            var safeDrivingFilter = new CoreNotificationTriggerSafeDrivingCondition(safeDrivingId, speedProfileIds);
            return new CoreNotificationTriggerSpeedCriticalCondition(minEventDurationFilter, safeDrivingFilter, unitFilter, timeFilter);
        }
    }
}

/*
 * Rebuilds a CoreNotificationTriggerSpeedAllowedCondition from data written by
 * CoreNotificationTriggerSpeedAllowedWriter. The outer call handles the nullable wrapper and
 * passes the stored version byte to ReadCondition, which accepts only 1. Fields are read in
 * exactly the writer's order, so a change on one side must be mirrored on the other.
 */
using System.Runtime.Serialization;

using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Speed.Serialization
{
    public class CoreNotificationTriggerSpeedAllowedReader : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerSpeedAllowedCondition>(ReadCondition);
        }

        private CoreNotificationTriggerSpeedAllowedCondition ReadCondition(DeserializationStream stream, byte version)
        {
            // Version 1 is the value CoreNotificationTriggerSpeedAllowedWriter.Version passes when
            // writing. Any other byte throws SerializationException instead of guessing a layout.
            if (version == 1)
                return ReadConditionV1(stream);

            throw new SerializationException();
        }

        private CoreNotificationTriggerSpeedAllowedCondition ReadConditionV1(DeserializationStream stream)
        {
            // The unit, time and then duration filters are decoded through the shared common
            // reader in this order.
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDurationFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            // Reads a nullable safe-driving profile id followed by the list of speed profile ids,
            // and together they rebuild the safe-driving filter.
            var safeDrivingId = stream.ReadNullable(stream.ReadInt32);
            var speedProfileIds = new ReadOnlySet<int>(stream.ReadCollection(stream.ReadInt32));

            // A filter object is always created here, even when the id was null and the list
            // empty. A condition written with no safe-driving filter therefore comes back holding
            // one with those empty values.
            var safeDrivingFilter = new CoreNotificationTriggerSafeDrivingCondition(safeDrivingId, speedProfileIds);
            return new CoreNotificationTriggerSpeedAllowedCondition(minEventDurationFilter, safeDrivingFilter, unitFilter, timeFilter);
        }
    }
}

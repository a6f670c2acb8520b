/*
 * Reads a HeFreeMovement trigger condition from a stream in either of two stored layouts. Read
 * hands ReadCondition to ReadNullableClassWithVersion as a callback that receives a version byte,
 * and ReadCondition then picks the layout reader. Each layout reader reads the flags directly and
 * the four sub-conditions through the shared common reader. The field order must match what
 * HeFreeMovementTriggerConditionWriter writes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeFreeMovement.Serialization
{
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    public class HeFreeMovementTriggerConditionReader : ICustomReader<INotificationTriggerCondition>
    {
        /// <summary>
        /// One common reader instance is reused for every sub-condition of every read made through
        /// this reader.
        /// </summary>
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();


        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<HeFreeMovementTriggerCondition>(ReadCondition);
        }
        
        private HeFreeMovementTriggerCondition ReadCondition(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 2:     return ReadConditionV2(stream);
                case 1:     return ReadConditionV1(stream);
                // Any version other than 1 or 2, for example 3, throws a SerializationException
                // whose message carries that number.
                default:    throw new SerializationException($"version {version}");
            }
        }

        /// <summary>
        /// Layout 1 has no NotifyUnknownToolSessions flag, so every condition read from it gets
        /// true for that flag.
        /// </summary>
        private HeFreeMovementTriggerCondition ReadConditionV1(DeserializationStream stream)
        {
            var useAllowingSensor = stream.ReadBoolean();
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            // Sub-conditions arrive in the order unit, geofence, time, duration, which is not the
            // constructor's parameter order; the named variables keep each value matched to its
            // parameter.
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            return new HeFreeMovementTriggerCondition(useAllowingSensor, true, minEventDuration, unitFilter, geofenceFilter, timeFilter);
        }

        private HeFreeMovementTriggerCondition ReadConditionV2(DeserializationStream stream)
        {
            var useAllowingSensor = stream.ReadBoolean();
            // Layout 2 adds the second flag right after the first and before any sub-condition,
            // mirroring WriteCondition in the writer.
            var notifyUnknownToolSessions = stream.ReadBoolean();
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            return new HeFreeMovementTriggerCondition(useAllowingSensor, notifyUnknownToolSessions, minEventDuration, unitFilter, geofenceFilter, timeFilter);
        }
    }
}

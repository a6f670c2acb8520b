/*
 * Writes a HeFreeMovement trigger condition in layout version 2, which
 * HeFreeMovementTriggerConditionReader reads back through ReadConditionV2. The two flags go first,
 * then the unit, geofence, time and minimum-duration sub-conditions through the common writer.
 */
using System.Diagnostics.CodeAnalysis;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeFreeMovement.Serialization
{
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    public class HeFreeMovementTriggerConditionWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Passed with each condition to WriteNullableClassWithVersion; changing the field layout
        /// means raising this value and adding a matching case to the reader's version switch.
        /// </summary>
        public const int Version = 2;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();


        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // A null stream writes nothing, and data that is not a HeFreeMovementTriggerCondition
            // is cast to null and passed on as null.
            stream?.WriteNullableClassWithVersion<HeFreeMovementTriggerCondition>(data as HeFreeMovementTriggerCondition, Version, WriteCondition);
        }
        
        private void WriteCondition(SerializationStream stream, HeFreeMovementTriggerCondition condition)
        {
            stream.Write(condition.UseAllowingSensor);
            stream.Write(condition.NotifyUnknownToolSessions);
            // If CustomSerializer.Instance is null, this sub-condition is not written.
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerUnitFilterCondition>(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerTimeFilterCondition>(_commonWriter, stream, condition.TimeFilter);
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerMinEventDurationCondition>(_commonWriter, stream, condition.MinEventDuration);
        }
    }
}

/*
 * Writes a HeOverspeed trigger condition in layout version 1: the unit, geofence, time and
 * minimum-duration sub-conditions, in that order, each through the shared common writer.
 * HeOverspeedTriggerConditionReader reads them back in the same order.
 */
using System.Diagnostics.CodeAnalysis;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeOverspeed.Serialization
{
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    public class HeOverspeedTriggerConditionWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Passed with every condition to WriteNullableClassWithVersion; the reader accepts only 1,
        /// so changing the layout also needs a new case in the reader.
        /// </summary>
        public const int Version = 1;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();


        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // A null stream writes nothing, and a condition of another type is cast to null and
            // passed on as null data.
            stream?.WriteNullableClassWithVersion<HeOverspeedTriggerCondition>(data as HeOverspeedTriggerCondition, Version, WriteCondition);
        }
        
        private void WriteCondition(SerializationStream stream, HeOverspeedTriggerCondition condition)
        {
            // When CustomSerializer.Instance is null, none of the four sub-conditions is written.
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerUnitFilterCondition>(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerTimeFilterCondition>(_commonWriter, stream, condition.TimeFilter);
            CustomSerializer.Instance?.Serialize<CoreNotificationTriggerMinEventDurationCondition>(_commonWriter, stream, condition.MinEventDuration);
        }
    }
}

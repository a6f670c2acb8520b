/*
 * Serializes a fueling/defueling trigger condition into a nullable record tagged with a version.
 * The record holds the two check flags, each followed by its minimum volume percentage, then the
 * unit, geofence and time filters written through the shared common writer, and finally the
 * repeated-event ignore period.
 */
using System;
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.FuelingDefueling.Serialization
{
    public class CoreNotificationTriggerFuelingDefuelingWriter : ICustomWriter<INotificationTriggerCondition>
    {
        public const int Version = 1;
        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, [CanBeNull] INotificationTriggerCondition data)
        {
            // A condition of any other type turns into null through the as cast, so it reaches the
            // stream exactly as a null argument would.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerFuelingDefuelingCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerFuelingDefuelingCondition condition)
        {
            stream.Write(condition.CheckFueling);
            stream.Write(condition.MinFuelingVolumePercents);
            stream.Write(condition.CheckDefueling);
            stream.Write(condition.MinDefuelingVolumePercents);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            stream.Write(condition.RepeatedFuelingDefuelingEventIgnorePeriod);
        }
    }
}

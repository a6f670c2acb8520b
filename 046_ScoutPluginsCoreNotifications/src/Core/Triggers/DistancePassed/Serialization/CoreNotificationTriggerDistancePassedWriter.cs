/*
 * Writes a distance-passed condition as a nullable, versioned record whose body layout is fixed by
 * WriteCondition and read back by the matching reader.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.DistancePassed.Serialization
{
    public class CoreNotificationTriggerDistancePassedWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Stored with each record and checked by the reader, which accepts only 1. A change to the
        /// layout in WriteCondition needs a new value here and a matching branch in the reader.
        /// </summary>
        public const int Version = 1;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // A condition of any other type becomes null through the as cast before it is handed
            // on.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerDistancePassedCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerDistancePassedCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
            stream.Write(condition.DistanceKm);
            stream.Write(condition.MinParkingTime);
            stream.Write(condition.UseMinParkingTimeFromFilterSettings);
        }
    }
}

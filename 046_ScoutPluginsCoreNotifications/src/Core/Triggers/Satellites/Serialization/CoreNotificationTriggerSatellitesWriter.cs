/*
 * Writes a satellite-count condition as a nullable, versioned record: three filters, the count,
 * then the minimum-duration filter.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Satellites.Serialization
{
    public class CoreNotificationTriggerSatellitesWriter : ICustomWriter<INotificationTriggerCondition>
    {
        /// <summary>
        /// Sent with each record and checked by the reader, which accepts only 1.
        /// </summary>
        public const int Version = 1;

        private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

        public void Write(SerializationStream stream, INotificationTriggerCondition data)
        {
            // Conditions of any other type pass through the as cast as null.
            stream.WriteNullableClassWithVersion(data as CoreNotificationTriggerSatellitesCondition, Version, WriteCondition);
        }

        private void WriteCondition(SerializationStream stream, CoreNotificationTriggerSatellitesCondition condition)
        {
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);
            // The reader takes this value back with ReadInt32 at exactly this position. The value
            // written here must therefore be a 32-bit integer, and it must stay between the time
            // filter and the minimum duration.
            stream.Write(condition.MinSatelliteCount);
            CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.MinEventDuration);
        }
    }
}

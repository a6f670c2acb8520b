/*
 * Reads an alarm trigger condition back from a stream. The stream helper handles the nullable
 * class wrapper and passes the stored version byte to ReadCondition. Version 1 is read as three
 * shared filters in a fixed order.
 */
using System.Runtime.Serialization;

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Alarms.Serialization
{
    public class CoreNotificationTriggerAlarmsReader : ICustomReader<INotificationTriggerCondition>
    {
        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerAlarmsCondition>(ReadCondition);
        }

        private CoreNotificationTriggerAlarmsCondition ReadCondition(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadConditionV1(stream);
            }

            // Any version other than 1 is rejected, so a new writer version needs a matching
            // branch here.
            throw new SerializationException();
        }

        private CoreNotificationTriggerAlarmsCondition ReadConditionV1(DeserializationStream stream)
        {
            // The order must match CoreNotificationTriggerAlarmsWriter.WriteCondition: unit, then
            // geofence, then time. Swapping these lines would read bytes into the wrong filter.
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);

            return new CoreNotificationTriggerAlarmsCondition(unitFilter, geofenceFilter, timeFilter);
        }

        /// <summary>
        /// Each reader has one shared-filter reader, created by the field initializer before any
        /// Read call can run.
        /// </summary>
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();
    }
}

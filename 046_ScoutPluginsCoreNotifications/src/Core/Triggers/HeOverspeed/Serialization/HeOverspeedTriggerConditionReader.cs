/*
 * Reads a HeOverspeed trigger condition from a stream. ReadNullableClassWithVersion calls
 * ReadCondition with a version byte, and only version 1 is accepted. The four sub-conditions are
 * read through the common reader in the order unit, geofence, time, duration, the same order
 * HeOverspeedTriggerConditionWriter writes them.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.HeOverspeed.Serialization
{
    [SuppressMessage("ReSharper", "UseObjectOrCollectionInitializer")]
    public class HeOverspeedTriggerConditionReader : ICustomReader<INotificationTriggerCondition>
    {
        /// <summary>
        /// One common reader is shared by every read made through this instance.
        /// </summary>
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();


        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<HeOverspeedTriggerCondition>(ReadCondition);
        }
        
        private HeOverspeedTriggerCondition ReadCondition(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1:     return ReadConditionV1(stream);
                // Any other version, for example 2, throws a SerializationException with no
                // message, so the failing version number is not reported.
                default:    throw new SerializationException();
            }
        }

        private HeOverspeedTriggerCondition ReadConditionV1(DeserializationStream stream)
        {
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);

            // The values are reordered into the constructor's duration-first parameter order,
            // while the stream itself stores the unit filter first.
            return new HeOverspeedTriggerCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter);
        }
    }
}

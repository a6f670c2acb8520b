/*
 * Rebuilds a fueling and defueling condition from a deserialization stream. Read hands
 * ReadCondition to ReadNullableClassWithVersion, which supplies the version byte. ReadCondition
 * accepts only version 1, and ReadConditionV1 then reads the fields in a fixed order and passes
 * them to the condition's constructor. The shared common reader decodes the three filters.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.FuelingDefueling.Serialization
{
    public class CoreNotificationTriggerFuelingDefuelingReader
        : ICustomReader<INotificationTriggerCondition>
    {
        private readonly CoreNotificationTriggerCommonReader _commonReader =
            new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return
                stream.ReadNullableClassWithVersion<CoreNotificationTriggerFuelingDefuelingCondition>(
                    ReadCondition
                    );
        }

        private CoreNotificationTriggerFuelingDefuelingCondition ReadCondition(
            DeserializationStream stream,
            byte version)
        {
            // Any version other than 1 throws a SerializationException with no message rather than
            // reading an unknown layout.
            if (version == 1)
            {
                return ReadConditionV1(stream);
            }
            throw new SerializationException();
        }

        private CoreNotificationTriggerFuelingDefuelingCondition ReadConditionV1(
            DeserializationStream stream)
        {
            // The read order is the stored format: flag and threshold for fueling, then for
            // defueling, then unit, geofence and time filters. Reading out of this order would
            // take bytes meant for one field as another.
            var checkFueling = stream.ReadBoolean();
            var minFuelingVolumePercents = stream.ReadDouble();
            var checkDefueling = stream.ReadBoolean();
            var minDefuelingVolumePercents = stream.ReadDouble();

            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(
                _commonReader, stream);
            var geofenceFilter =
                CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(
                    _commonReader, stream
                    );
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(
                _commonReader, stream);
            // The ignore period comes last, after all three filters.
            var repeatedFuelingDefuelingEventIgnorePeriod = stream.ReadTimeSpan();

            return new CoreNotificationTriggerFuelingDefuelingCondition(
                checkFueling, minFuelingVolumePercents, checkDefueling, minDefuelingVolumePercents,
                unitFilter, geofenceFilter, timeFilter, repeatedFuelingDefuelingEventIgnorePeriod);
        }
    }
}

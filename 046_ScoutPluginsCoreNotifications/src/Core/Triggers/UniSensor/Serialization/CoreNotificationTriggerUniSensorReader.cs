/*
 * Rebuilds a uni-sensor condition from a DeserializationStream in any of four versioned layouts.
 * Read hands the stored version byte to ReadCondition, which picks the method for that layout.
 * Each layout only appends fields to the previous one. Version 1 holds the four common filters,
 * version 2 adds a nullable ushort sensor type, version 3 adds a name string, and version 4 adds a
 * serialized activation filter. Fields absent from older layouts get defaults: a null sensor type,
 * a null name, and an activation filter built with false.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor.Serialization
{
    public class CoreNotificationTriggerUniSensorReader : ICustomReader<INotificationTriggerCondition>
    {
        /// <summary>
        /// One common reader is reused for every nested filter condition in all four layouts.
        /// </summary>
        private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

        public INotificationTriggerCondition Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<CoreNotificationTriggerUniSensorCondition>(ReadCondition);
        }

        private CoreNotificationTriggerUniSensorCondition ReadCondition(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1: return ReadConditionV1(stream);
                case 2: return ReadConditionV2(stream);
                case 3: return ReadConditionV3(stream);
				case 4: return ReadConditionV4(stream);
            }

            // Any version outside 1 to 4, such as 0 or 5, throws rather than guessing at a layout.
            throw new SerializationException();
        }

        private CoreNotificationTriggerUniSensorCondition ReadConditionV1(DeserializationStream stream)
        {
            // The read order must match the writer's order exactly, since the stream carries no
            // field names.
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            // Version 1 data carries no activation settings, so a filter constructed with false
            // takes their place.
            var activationFilter = new CoreNotificationTriggerActivationFilterCondition(false);

            return new CoreNotificationTriggerUniSensorCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter, null, null, activationFilter);
        }

        private CoreNotificationTriggerUniSensorCondition ReadConditionV2(DeserializationStream stream)
        {
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
            // The cast back to the enum does not check the value, so a stored number with no named
            // SensorType member still loads.
            var sensorType = (SensorType?)stream.ReadNullable(stream.ReadUInt16);
            var activationFilter = new CoreNotificationTriggerActivationFilterCondition(false);

            return new CoreNotificationTriggerUniSensorCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter, sensorType, null, activationFilter);
        }

        private CoreNotificationTriggerUniSensorCondition ReadConditionV3(DeserializationStream stream)
        {
            var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
            var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
            var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
            var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
			var sensorType = (SensorType?)stream.ReadNullable(stream.ReadUInt16);
			// The name follows the sensor type from version 3 on.
			var name = stream.ReadString();
			var activationFilter = new CoreNotificationTriggerActivationFilterCondition(false);

            return new CoreNotificationTriggerUniSensorCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter, sensorType, name, activationFilter);
        }

		private CoreNotificationTriggerUniSensorCondition ReadConditionV4(DeserializationStream stream)
		{
			var minEventDuration = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerMinEventDurationCondition>(_commonReader, stream);
			var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
			var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
			var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);
			var sensorType = (SensorType?)stream.ReadNullable(stream.ReadUInt16);
			var name = stream.ReadString();
			// Only version 4 has the activation filter in the stream, as its last field, matching
			// what the writer emits for Version 4.
			var activationFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerActivationFilterCondition>(_commonReader, stream);

			return new CoreNotificationTriggerUniSensorCondition(minEventDuration, unitFilter, geofenceFilter, timeFilter, sensorType, name, activationFilter);
		}
	}
}

/*
 * Reads accident trigger conditions from a deserialization stream. ReadNullableClassWithVersion
 * passes the stored version byte to ReadCondition, which picks the version 1 or version 2 layout
 * and throws SerializationException for any other byte. Both layouts start with unit, geofence and
 * time filter conditions, decoded through CustomSerializer with a shared common reader. Version 2
 * then reads the impact-force, standing-in-radius and parking-after-accident settings, while
 * version 1 fills them from the condition's static defaults.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Accidents.Serialization
{
	public class CoreNotificationTriggerAccidentsReader : ICustomReader<INotificationTriggerCondition>
	{
		/// <summary>
		/// One common reader serves the three nested filters of every condition this reader
		/// decodes.
		/// </summary>
		private readonly CoreNotificationTriggerCommonReader _commonReader = new CoreNotificationTriggerCommonReader();

		public INotificationTriggerCondition Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion<CoreNotificationTriggerAccidentsCondition>(ReadCondition);
		}

		private CoreNotificationTriggerAccidentsCondition ReadCondition(DeserializationStream stream, byte version)
		{
			switch (version)
			{
				case 2:
					{
						return ReadConditionV2(stream);
					}
				case 1:
					{
						return ReadConditionV1(stream);
					}
				default:
					{
						throw new SerializationException();
					}
			}
		}

		private CoreNotificationTriggerAccidentsCondition ReadConditionV1(DeserializationStream stream)
		{
			// The filters are read in unit, geofence, time order, as the accidents writer
			// serializes them; swapping two would misparse the rest of the stream.
			var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
			var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
			var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);

			// Version 1 data holds only the three filters, so every other setting takes the
			// condition's static default value.
			return new CoreNotificationTriggerAccidentsCondition(unitFilter, geofenceFilter, timeFilter,
				CoreNotificationTriggerAccidentsCondition.DefaultUseMinImpactForceFilter,
				CoreNotificationTriggerAccidentsCondition.DefaultMinImpactForceG,
				CoreNotificationTriggerAccidentsCondition.DefaultUseStandingInRadiusFilter,
				CoreNotificationTriggerAccidentsCondition.DefaultRadiusM,
				CoreNotificationTriggerAccidentsCondition.DefaultStandingInRadiusDuration,
				CoreNotificationTriggerAccidentsCondition.DefaultUseParkingAfterAccidentFilter,
				CoreNotificationTriggerAccidentsCondition.DefaultAfterAccidentTimeout,
				CoreNotificationTriggerAccidentsCondition.DefaultParkingDuration);
		}

		private CoreNotificationTriggerAccidentsCondition ReadConditionV2(DeserializationStream stream)
		{
			var unitFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerUnitFilterCondition>(_commonReader, stream);
			var geofenceFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerGeofenceFilterCondition>(_commonReader, stream);
			var timeFilter = CustomSerializer.Instance.Deserialize<CoreNotificationTriggerTimeFilterCondition>(_commonReader, stream);

			// Each group is a bool switch followed by its parameters, read in the writer's order:
			// impact flag and minimum force; standing flag, radius and duration; then parking
			// flag, after-accident timeout and parking duration.
			var useMinImpactForceFilter = stream.ReadBoolean();
			var minImpactForceG = stream.ReadDouble();

			var useStandingInRadiusFilter = stream.ReadBoolean();
			var radiusM = stream.ReadDouble();
			var standingInRadiusDuration = stream.ReadTimeSpan();

			var useParkingAfterAccidentFilter = stream.ReadBoolean();
			var afterAccidentTimeout = stream.ReadTimeSpan();
			var parkingDuration = stream.ReadTimeSpan();

			return new CoreNotificationTriggerAccidentsCondition(unitFilter, geofenceFilter, timeFilter,
				useMinImpactForceFilter, minImpactForceG,
				useStandingInRadiusFilter, radiusM, standingInRadiusDuration,
				useParkingAfterAccidentFilter, afterAccidentTimeout, parkingDuration);
		}
	}
}

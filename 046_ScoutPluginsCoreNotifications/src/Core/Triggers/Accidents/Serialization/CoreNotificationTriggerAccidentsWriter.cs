/*
 * Writes accident trigger conditions as version 2: first the three nested filters through
 * CustomSerializer with a common writer, then the impact-force, standing-in-radius and
 * parking-after-accident settings. The accidents reader mirrors this order exactly and still reads
 * version 1, which held only the filters.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common.Serialization;
using Scout.Plugins.Core.Notifications.Triggers;

namespace Scout.Plugins.Core.Notifications.Core.Triggers.Accidents.Serialization
{
	public class CoreNotificationTriggerAccidentsWriter : ICustomWriter<INotificationTriggerCondition>
	{
		public const int Version = 2;
		private readonly CoreNotificationTriggerCommonWriter _commonWriter = new CoreNotificationTriggerCommonWriter();

		public void Write(SerializationStream stream, INotificationTriggerCondition data)
		{
			// The as cast gives null for any other condition type, and that null then takes the
			// nullable path of WriteNullableClassWithVersion instead of throwing.
			stream.WriteNullableClassWithVersion(
				data as CoreNotificationTriggerAccidentsCondition, Version, WriteCondition);
		}

		private void WriteCondition(SerializationStream stream, CoreNotificationTriggerAccidentsCondition condition)
		{
			CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.UnitFilter);
			CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.GeofenceFilter);
			CustomSerializer.Instance.Serialize(_commonWriter, stream, condition.TimeFilter);

			stream.Write(condition.UseMinImpactForceFilter);
			stream.Write(condition.MinImpactForceG);

			stream.Write(condition.UseStandingInRadiusFilter);
			stream.Write(condition.RadiusM);
			stream.Write(condition.StandingInRadiusDuration);

			stream.Write(condition.UseParkingAfterAccidentFilter);
			stream.Write(condition.AfterAccidentTimeout);
			stream.Write(condition.ParkingDuration);
		}
	}
}

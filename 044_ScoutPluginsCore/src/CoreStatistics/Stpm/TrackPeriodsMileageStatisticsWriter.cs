/*
 * Writes track-period mileage statistics and their settings, each wrapped in a null marker, in the
 * layout TrackPeriodsMileageStatisticsReader expects. The explicit interface methods cast their
 * argument with as, so an object of another type is written as null. Settings carry a second null
 * marker for WorkTime, which holds the begin and end times of day.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public class TrackPeriodsMileageStatisticsWriter :
		ICustomWriter<TrackPeriodsMileageStatistics>,
		ICustomWriter<IStatistics>,
		ICustomWriter<TrackPeriodsMileageStatisticsSettings>,
		ICustomWriter<IStatisticsSettings>
	{
		public void Write(SerializationStream stream, TrackPeriodsMileageStatistics data)
		{
			stream.WriteNullableClass(data, WriteStatistics);
		}

		public void Write(SerializationStream stream, TrackPeriodsMileageStatisticsSettings settings)
		{
			stream.WriteNullableClass(settings, WriteSettings);
		}

		/// <summary>
		/// Only the optional work time is written here, because Write has already written the outer
		/// null marker for the settings themselves.
		/// </summary>
		private static void WriteSettings(SerializationStream stream, TrackPeriodsMileageStatisticsSettings settings)
		{
			stream.WriteNullableClass(settings.WorkTime, WriteWorkTimeSettings);
		}

		private static void WriteWorkTimeSettings(SerializationStream stream, TrackPeriodsMileageWorkTimeSettings workTimeSettings)
		{
			stream.Write(workTimeSettings.BeginTimeOfDay);
			stream.Write(workTimeSettings.EndTimeOfDay);
		}

		/// <summary>
		/// The reader fixes this field order: the period array, four durations, seven nullable
		/// doubles ending in the average speed, then four nullable work-time durations starting
		/// with the break duration. A null period array is written as an empty one, so null and
		/// empty produce the same bytes.
		/// </summary>
		private static void WriteStatistics(SerializationStream stream, TrackPeriodsMileageStatistics statistics)
		{
			stream.WriteArray(statistics.Periods ?? new TrackPeriodMileage[0], WriteTrackPeriod);
			stream.Write(statistics.MovementDuration);
			stream.Write(statistics.ParkingDuration);
			stream.Write(statistics.BreakDuration);
			stream.Write(statistics.TotalDuration);
			stream.WriteNullable(statistics.MovementMileageKm, stream.Write);
			stream.WriteNullable(statistics.BreakMileageKm, stream.Write);
			stream.WriteNullable(statistics.TotalMileageKm, stream.Write);
			stream.WriteNullable(statistics.WorkTimeMileageKm, stream.Write);
			stream.WriteNullable(statistics.MinimumSpeedKmh, stream.Write);
			stream.WriteNullable(statistics.MaximumSpeedKmh, stream.Write);
			stream.WriteNullable(statistics.AverageSpeedKmh, stream.Write);
			stream.WriteNullable(statistics.WorkTimeBreakDuration, stream.Write);
			stream.WriteNullable(statistics.WorkTimeMovementDuration, stream.Write);
			stream.WriteNullable(statistics.WorkTimeParkingDuration, stream.Write);
			stream.WriteNullable(statistics.WorkTimeDuration, stream.Write);
		}

		private static void WriteTrackPeriod(SerializationStream stream, TrackPeriodMileage period)
		{
			// The period type goes out as one byte, followed by the range and the four optional
			// measurements in constructor order.
			stream.Write((byte)period.PeriodType);
			stream.Write(period.Period);
			stream.WriteNullable(period.MileageKm, stream.Write);
			stream.WriteNullable(period.AverageSpeedKmh, stream.Write);
			stream.WriteNullable(period.MinimumSpeedKmh, stream.Write);
			stream.WriteNullable(period.MaximumSpeedKmh, stream.Write);
		}

		void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
		{
			Write(stream, data as TrackPeriodsMileageStatistics);
		}

		void ICustomWriter<IStatisticsSettings>.Write(SerializationStream stream, IStatisticsSettings data)
		{
			Write(stream, data as TrackPeriodsMileageStatisticsSettings);
		}
	}
}

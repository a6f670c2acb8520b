/*
 * Reads track-period mileage statistics and their settings in the layout written by
 * TrackPeriodsMileageStatisticsWriter. Statistics go through the public Read, which unwraps a null
 * marker and then reads the period list followed by the scalar totals. Settings are read only
 * through the explicit interface methods, because C# cannot overload Read on return type alone.
 * Every field is read in the same order the writer emits it, so a change to either side must be
 * made on the other as well.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public class TrackPeriodsMileageStatisticsReader :
		ICustomReader<TrackPeriodsMileageStatistics>,
		ICustomReader<IStatistics>,
		ICustomReader<TrackPeriodsMileageStatisticsSettings>,
		ICustomReader<IStatisticsSettings>
	{
		public TrackPeriodsMileageStatistics Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStatistics);
		}

		/// <summary>
		/// Reads the body of a settings object after its outer null marker. WorkTime carries a
		/// second null marker of its own, so settings without a work time still round-trip.
		/// </summary>
		private static TrackPeriodsMileageStatisticsSettings ReadSettings(DeserializationStream stream)
		{
			var workTime = stream.ReadNullableClass(ReadWorkTimeSettings);
			
			return new TrackPeriodsMileageStatisticsSettings
			{
				WorkTime = workTime
			};
		}

		private static TrackPeriodsMileageWorkTimeSettings ReadWorkTimeSettings(DeserializationStream stream)
		{
			var beginTimeOfDay = stream.ReadTimeSpan();
			var endTimeOfDay = stream.ReadTimeSpan();

			return new TrackPeriodsMileageWorkTimeSettings
			{
				BeginTimeOfDay = beginTimeOfDay,
				EndTimeOfDay = endTimeOfDay
			};
		}

		/// <summary>
		/// This order differs from the property order of TrackPeriodsMileageStatistics: the three
		/// speed values come before the work-time durations, and among those the break duration
		/// comes first. It matches the writer's WriteStatistics, and reordering lines on only one
		/// side would shift every later field.
		/// </summary>
		private static TrackPeriodsMileageStatistics ReadStatistics(DeserializationStream stream)
		{
			var periods = stream.ReadArray(ReadPeriodMileage);
			var movementDuration = stream.ReadTimeSpan();
			var parkingDuration = stream.ReadTimeSpan();
			var breakDuration = stream.ReadTimeSpan();
			var totalDuration = stream.ReadTimeSpan();
			var movementMileageKm = stream.ReadNullable(stream.ReadDouble);
			var breakMileageKm = stream.ReadNullable(stream.ReadDouble);
			var totalMileageKm = stream.ReadNullable(stream.ReadDouble);
			var workTimeMileageKm = stream.ReadNullable(stream.ReadDouble);
			var minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			var maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			var averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			var workTimeBreakDuration = stream.ReadNullable(stream.ReadTimeSpan);
			var workTimeMovementDuration = stream.ReadNullable(stream.ReadTimeSpan);
			var workTimeParkingDuration = stream.ReadNullable(stream.ReadTimeSpan);
			var workTimeDuration = stream.ReadNullable(stream.ReadTimeSpan);

			return new TrackPeriodsMileageStatistics
			{
				Periods = periods,
				MovementDuration = movementDuration,
				ParkingDuration = parkingDuration,
				BreakDuration = breakDuration,
				TotalDuration = totalDuration,
				MovementMileageKm = movementMileageKm,
				BreakMileageKm = breakMileageKm,
				TotalMileageKm = totalMileageKm,
				WorkTimeMileageKm = workTimeMileageKm,
				MinimumSpeedKmh = minimumSpeedKmh,
				MaximumSpeedKmh = maximumSpeedKmh,
				AverageSpeedKmh = averageSpeedKmh,
				WorkTimeBreakDuration = workTimeBreakDuration,
				WorkTimeMovementDuration = workTimeMovementDuration,
				WorkTimeParkingDuration = workTimeParkingDuration,
				WorkTimeDuration = workTimeDuration
			};
		}

		private static TrackPeriodMileage ReadPeriodMileage(DeserializationStream stream)
		{
			// The period type is stored as one byte and cast back to TrackPeriodType.
			var periodType = stream.ReadByte();
			var period = stream.ReadDateTimeRange();
			// The four optional values are read in the writer's order of mileage, average, minimum
			// and maximum speed, which is also the constructor's argument order.
			var mileageKm = stream.ReadNullable(stream.ReadDouble);
			var averageSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			var minimumSpeedKmh = stream.ReadNullable(stream.ReadDouble);
			var maximumSpeedKmh = stream.ReadNullable(stream.ReadDouble);

			return new TrackPeriodMileage((TrackPeriodType)periodType, period, mileageKm, averageSpeedKmh, minimumSpeedKmh, maximumSpeedKmh);
		}

		IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
		{
			return Read(stream);
		}

		/// <summary>
		/// This path reads the outer null marker, like the IStatisticsSettings path below.
		/// </summary>
		TrackPeriodsMileageStatisticsSettings ICustomReader<TrackPeriodsMileageStatisticsSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSettings);
		}

		IStatisticsSettings ICustomReader<IStatisticsSettings>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadSettings);
		}
	}
}

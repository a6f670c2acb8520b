/*
 * Holds the per-period mileage list and the totals for one track: durations of movement, parking,
 * breaks and overall, the mileages, the speed range and average, and the nullable work-time
 * figures. The serializer writes these fields in its own fixed order, which is not the declaration
 * order.
 */
using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public class TrackPeriodsMileageStatistics : IStatistics
	{
		public TrackPeriodMileage[] Periods { get; set; }
		public TimeSpan MovementDuration { get; set; }
		public TimeSpan ParkingDuration { get; set; }
		public TimeSpan BreakDuration { get; set; }
		public TimeSpan TotalDuration { get; set; }
		public double? MovementMileageKm { get; set; }
		public double? BreakMileageKm { get; set; }
		public double? TotalMileageKm { get; set; }
		public double? WorkTimeMileageKm { get; set; }
		public TimeSpan? WorkTimeMovementDuration { get; set; }
		public TimeSpan? WorkTimeParkingDuration { get; set; }
		public TimeSpan? WorkTimeBreakDuration { get; set; }
		public TimeSpan? WorkTimeDuration { get; set; }
		public double? MinimumSpeedKmh { get; set; }
		public double? MaximumSpeedKmh { get; set; }
		public double? AverageSpeedKmh { get; set; }
	}
}

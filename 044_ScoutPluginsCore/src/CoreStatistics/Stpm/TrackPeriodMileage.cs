/*
 * Immutable value describing one typed track period with its time range and, where known, its
 * mileage in kilometres and its average, minimum and maximum speeds in km/h. The four measurements
 * are nullable and default to null, and the writer stores each one with its own null marker.
 */
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics.Stp;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public struct TrackPeriodMileage
	{
		public TrackPeriodMileage(
			TrackPeriodType periodType,
			DateTimeRange period,
			double? mileageKm = null,
			double? averageSpeedKmh = null,
			double? minSpeedKmh = null,
			double? maxSpeedKmh = null)
			: this()
		{
			PeriodType = periodType;
			Period = period;
			MileageKm = mileageKm;
			AverageSpeedKmh = averageSpeedKmh;
			MinimumSpeedKmh = minSpeedKmh;
			MaximumSpeedKmh = maxSpeedKmh;
		}
		public TrackPeriodType PeriodType { get; private set; }
		public DateTimeRange Period { get; private set; }
		public double? MileageKm { get; private set; }
		public double? AverageSpeedKmh { get; private set; }
		public double? MinimumSpeedKmh { get; private set; }
		public double? MaximumSpeedKmh { get; private set; }
	}
}

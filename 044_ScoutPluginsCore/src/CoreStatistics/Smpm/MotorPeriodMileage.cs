using Scout.Infrastructure;
using Scout.Plugins.Core.CoreStatistics.Smm;

namespace Scout.Plugins.Core.CoreStatistics.Smpm
{
	/// <summary>
	/// Struct contains motor periods mileage data
	/// </summary>
	public struct MotorPeriodMileage
	{
		/// <summary>
		/// Construct <see cref="MotorPeriodMileage"/> instance
		/// </summary>
		/// <param name="periodType">Period type</param>
		/// <param name="period">Period, during which mileage occurred</param>
		/// <param name="mileageKm">Distance passed</param>
		/// <param name="averageSpeedKmh">Average speed</param>
		/// <param name="minSpeedKmh">Minimum speed during period</param>
		/// <param name="maxSpeedKmh">Max speed during period</param>
		public MotorPeriodMileage(
			MotorPeriodType periodType,
			DateTimeRange period,
			double? mileageKm = null,
			double? averageSpeedKmh = null,
			double? minSpeedKmh = null,
			double? maxSpeedKmh = null) : this()
		{
			// A struct constructor must assign every auto-property, which the chained this() makes
			// possible.
			PeriodType = periodType;
			Period = period;
			MileageKm = mileageKm;
			AverageSpeedKmh = averageSpeedKmh;
			MinimumSpeedKmh = minSpeedKmh;
			MaximumSpeedKmh = maxSpeedKmh;
		}

		/// <summary>
		/// Period type
		/// </summary>
		public MotorPeriodType PeriodType { get; private set; }

		/// <summary>
		/// Period, during which mileage occurred
		/// </summary>
		public DateTimeRange Period { get; private set; }

		/// <summary>
		/// Distance passed
		/// </summary>
		public double? MileageKm { get; private set; }

		/// <summary>
		/// Average speed
		/// </summary>
		public double? AverageSpeedKmh { get; private set; }

		/// <summary>
		/// Minimum speed during period
		/// </summary>
		public double? MinimumSpeedKmh { get; private set; }

		/// <summary>
		/// Max speed during period
		/// </summary>
		public double? MaximumSpeedKmh { get; private set; }
	}
}

/*
 * Plain data holder for one day's statistics: the day's periods, movement, parking, break and
 * total durations, optional engine on, idle and active-work durations, speeds, mileages, and fuel
 * levels with positive and negative fuel changes.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.CoreStatistics.Rmwf
{
	public class RmwfDayStatistics
	{
		#region Public Properties

		public IReadOnlyList<RmwfStatisticsPeriod> Periods { get; set; }

		public System.TimeSpan MovementDuration { get; set; }

		public System.TimeSpan ParkingDuration { get; set; }

		public System.TimeSpan BreakDuration { get; set; }

		public System.TimeSpan TotalDuration { get; set; }

		/// <summary>
		/// Unlike the four durations above, the engine durations are nullable, so a day's
		/// statistics can lack them.
		/// </summary>
		public System.TimeSpan? EngineOnDuration { get; set; }

		public System.TimeSpan? EngineIdleDuration { get; set; }

		public System.TimeSpan? EngineActiveWorkDuration { get; set; }

		public double? MinimumSpeedKmh { get; set; }

		public double? MaximumSpeedKmh { get; set; }

		public double? AverageSpeedKmh { get; set; }

		public double? MovementMileageKm { get; set; }

		public double? BreakMileageKm { get; set; }

		public double? TotalMileageKm { get; set; }

		public double? InitialFuelLevel { get; set; }

		public double? FinalFuelLevel { get; set; }

		public double? FuelChangePositive { get; set; }

		public double? FuelChangeNegative { get; set; }

		#endregion
	}
}

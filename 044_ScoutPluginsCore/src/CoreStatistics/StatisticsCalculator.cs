/*
 * Derives average speed in km/h from the kilometres covered and the time spent moving.
 */
using System;

namespace Scout.Plugins.Core.CoreStatistics
{
	public class StatisticsCalculator
	{
		#region Public Methods and Operators

		/// <summary>
		/// Returns null if either input is null or the duration is zero, and 0 for a negative
		/// duration; for example, 90 km over 1.5 h gives 60.
		/// </summary>
		public double? CalcAverageSpeedKmh(double? movementMilageKm, TimeSpan? movementDuration)
		{
			if (!movementMilageKm.HasValue || !movementDuration.HasValue)
			{
				return null;
			}

			var hoursInMovement = movementDuration.Value.TotalHours;

			if (hoursInMovement < 0)
			{
				return 0;
			}
			if (hoursInMovement < double.Epsilon)
			{
				return null;
			}

			return movementMilageKm.Value / movementDuration.Value.TotalHours;
		}

		#endregion
	}
}

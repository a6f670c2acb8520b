using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Digital
{
    /// <summary>
    /// Statistics for digital sensors
    /// </summary>
    public class DigitalSensorStatistics : Scout.Plugins.Core.Statistics.IStatistics
    {
		/// <summary>
		/// Points of the sensor
		/// </summary>
		public DigitalSensorValuePoint[] Points { get; set; }

		/// <summary>
		/// Converts sensor statistics to digital sensor statistics
		/// </summary>
		/// <param name="sensorStatistics">Statistics to convert</param>
		/// <returns>Converted digital statistics</returns>
		public static DigitalSensorStatistics GetSensorValues(SensorStatistics sensorStatistics)
		{
			// With no input or no points the result is null, not an empty series.
			if (sensorStatistics == null)
			{
				return null;
			}
			var points = sensorStatistics.Points;
			if (points == null)
			{
				return null;
			}

			// The result can be shorter than the input because null values and failed conversions
			// are dropped.
			var result = new List<DigitalSensorValuePoint>(points.Length);
			foreach (var point in points)
			{
				// Points with a null value are skipped before conversion.
				if (point.Value != null)
				{
					try
					{
						// Each value is kept as its string form; a point whose conversion throws
						// is dropped and the loop goes on.
						result.Add(new DigitalSensorValuePoint(point.Timestamp, Convert.ToString(point.Value), point.IsVirtual));
					}
					catch (Exception)
					{
						continue;
					}
				}
			}
			return new DigitalSensorStatistics { Points = result.ToArray() };
		}
    }
}

using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Analog
{
	/// <summary>
	/// Statistics for analog sensors
	/// </summary>
	public class AnalogSensorStatistics : Scout.Plugins.Core.Statistics.IStatistics
	{
		/// <summary>
		/// Points of the sensor
		/// </summary>
		public AnalogSensorValuePoint[] Points { get; set; }

		/// <summary>
		/// Converts sensor statistics to analog sensor statistics
		/// </summary>
		/// <param name="sensorStatistics">Statistics to convert</param>
		/// <returns>Converted analog statistics</returns>
		public static AnalogSensorStatistics GetSensorValues(SensorStatistics sensorStatistics)
		{
			// With no input or no points the result is null, not an empty series, so callers must
			// check for null.
			if (sensorStatistics == null)
			{
				return null;
			}
			var points = sensorStatistics.Points;
			if (points == null)
			{
				return null;
			}

			// Capacity matches the input, but the result can be shorter because points are
			// dropped.
			var result = new List<AnalogSensorValuePoint>(points.Length);
			foreach (var point in points)
			{
				// Points with a null value are skipped.
				if (point.Value != null)
				{
					try
					{
						result.Add(new AnalogSensorValuePoint(point.Timestamp, Convert.ToDouble(point.Value), point.IsVirtual));
					}
					catch (Exception)
					{
					}
				}
			}
			return new AnalogSensorStatistics { Points = result.ToArray() };
		}
	}
}

using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Analog
{
	/// <summary>
	/// Reader for analog sensor statistics
	/// </summary>
	public class AnalogSensorStatisticsReader : ICustomReader<AnalogSensorStatistics>
	{
		/// <summary>
		/// Reads <see cref="AnalogSensorStatistics"/> class
		/// </summary>
		/// <param name="stream">Stream to read from</param>
		/// <returns>
		/// Read <see cref="AnalogSensorStatistics"/>
		/// </returns>
		public AnalogSensorStatistics Read(DeserializationStream stream)
		{
			// Gives back null when the writer stored a null statistics object.
			return stream.ReadNullableClass(ReadAnalogSensorsStatistics);
		}

		private static AnalogSensorStatistics ReadAnalogSensorsStatistics(DeserializationStream stream)
		{
			// Points comes back as whatever array the stream holds; the writer never stores a null
			// array, so it is empty rather than null.
			var points = stream.ReadArray(ReadAnalogSensorsStatisticsPoint);
			return new AnalogSensorStatistics
			{
				Points = points
			};
		}

		private static AnalogSensorValuePoint ReadAnalogSensorsStatisticsPoint(DeserializationStream stream)
		{
			// The read order must match the writer exactly: flag, timestamp, then value as a
			// double.
			var isVirtual = stream.ReadBoolean();
			var timestamp = stream.ReadDateTime();
			double value = stream.ReadDouble();
			return new AnalogSensorValuePoint(timestamp, value, isVirtual);
		}
	}
}

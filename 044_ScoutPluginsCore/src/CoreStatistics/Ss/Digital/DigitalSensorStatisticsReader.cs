using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Digital
{
    /// <summary>
    /// Reader for digital sensor statistics
    /// </summary>
    public class DigitalSensorStatisticsReader : ICustomReader<DigitalSensorStatistics>
    {
		/// <summary>
		/// Reads <see cref="DigitalSensorStatistics"/> class
		/// </summary>
		/// <param name="stream">Stream to read from</param>
		/// <returns>
		/// Read <see cref="DigitalSensorStatistics"/>
		/// </returns>
		public DigitalSensorStatistics Read(DeserializationStream stream)
		{
			// Gives back null when the writer stored a null statistics object.
			return stream.ReadNullableClass(ReadDigitalSensorsStatistics);
		}

		private static DigitalSensorStatistics ReadDigitalSensorsStatistics(DeserializationStream stream)
		{
			// The writer stores a null point array as empty, so Points comes back empty rather
			// than null.
			var points = stream.ReadArray(ReadDigitalSensorsStatisticsPoint);
			return new DigitalSensorStatistics
			{
				Points = points
			};
		}

		private static DigitalSensorValuePoint ReadDigitalSensorsStatisticsPoint(DeserializationStream stream)
		{
			// The read order must match DigitalSensorStatisticsWriter: flag, timestamp, then the
			// string value.
			var isVirtual = stream.ReadBoolean();
			var timestamp = stream.ReadDateTime();
			string value = stream.ReadString();
			return new DigitalSensorValuePoint(timestamp, value, isVirtual);
		}
	}
}

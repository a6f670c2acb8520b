using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Digital
{
    /// <summary>
    /// Writer for digital sensor statistics
    /// </summary>
    public class DigitalSensorStatisticsWriter : ICustomWriter<DigitalSensorStatistics>
    {
		/// <summary>
		/// Writes <see cref="DigitalSensorStatistics"/> class
		/// </summary>
		/// <param name="stream">Stream to write to</param>
		/// <param name="data">Data to be written into the <see cref="SerializationStream"/></param>
		public void Write(SerializationStream stream, DigitalSensorStatistics data)
		{
			// A null statistics object is written as a null marker that the reader turns back into
			// null.
			stream.WriteNullableClass(data, WriteStatistics);
		}

		private static void WriteStatistics(SerializationStream stream, DigitalSensorStatistics statistics)
		{
			// A null point array is written as empty, so Points is never null after a round trip.
			stream.WriteArray(statistics.Points ?? new DigitalSensorValuePoint[0], WriteStatisticsPoint);
		}

		private static void WriteStatisticsPoint(SerializationStream stream, DigitalSensorValuePoint point)
		{
			// The field order here, flag then timestamp then string value, must match
			// DigitalSensorStatisticsReader.
			stream.Write(point.IsVirtual);
			stream.Write(point.Timestamp);
			stream.Write(point.Value);
		}
	}
}

using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Analog
{
	/// <summary>
	/// Writer for analog sensor statistics
	/// </summary>
	public class AnalogSensorStatisticsWriter : ICustomWriter<AnalogSensorStatistics>
	{
		/// <summary>
		/// Writes <see cref="AnalogSensorStatistics"/> class
		/// </summary>
		/// <param name="stream">Stream to write to</param>
		/// <param name="data">Data to be written into the <see cref="SerializationStream"/></param>
		public void Write(SerializationStream stream, AnalogSensorStatistics data)
		{
			// A null statistics object is written as a null marker, so the reader gives back null
			// rather than an empty set.
			stream.WriteNullableClass(data, WriteStatistics);
		}

		private static void WriteStatistics(SerializationStream stream, AnalogSensorStatistics statistics)
		{
			// A null point array is written as empty, so after a round trip Points is never null.
			stream.WriteArray(statistics.Points ?? new AnalogSensorValuePoint[0], WriteStatisticsPoint);
		}

		private static void WriteStatisticsPoint(SerializationStream stream, AnalogSensorValuePoint point)
		{
			// The field order here, flag then timestamp then double value, must match
			// AnalogSensorStatisticsReader.
			stream.Write(point.IsVirtual);
			stream.Write(point.Timestamp);
			stream.Write(point.Value);
		}
	}
}

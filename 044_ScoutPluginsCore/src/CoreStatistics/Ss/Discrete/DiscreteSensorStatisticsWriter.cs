using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss.Discrete
{
	/// <summary>
	/// Writer for discrete sensor statistics
	/// </summary>
	public class DiscreteSensorStatisticsWriter : ICustomWriter<DiscreteSensorStatistics>
	{
		/// <summary>
		/// Writes <see cref="DiscreteSensorStatistics"/> class
		/// </summary>
		/// <param name="stream">Stream to write to</param>
		/// <param name="data">Data to be written into the <see cref="SerializationStream"/></param>
		public void Write(SerializationStream stream, DiscreteSensorStatistics data)
		{
			// A null statistics object is written as a null marker, so the reader gives back null
			// rather than an empty set.
			stream.WriteNullableClass(data, WriteStatistics);
		}

		private static void WriteStatistics(SerializationStream stream, DiscreteSensorStatistics statistics)
		{
			// A null point array is written as an empty one, so after a round trip Points is never
			// null but may be empty.
			stream.WriteArray(statistics.Points ?? new DiscreteSensorValuePoint[0], WriteStatisticsPoint);
		}

		private static void WriteStatisticsPoint(SerializationStream stream, DiscreteSensorValuePoint point)
		{
			// The field order here, flag then timestamp then value, is the wire format; the reader
			// must read them in the same order.
			stream.Write(point.IsVirtual);
			stream.Write(point.Timestamp);
			stream.Write(point.Value);
		}
	}
}

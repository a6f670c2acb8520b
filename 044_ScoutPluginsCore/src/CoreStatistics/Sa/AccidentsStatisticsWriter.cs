/*
 * Serializes accident statistics to a SerializationStream in the field order that
 * AccidentsStatisticsReader reads back. Both Write overloads go through WriteNullableClass with
 * WriteStatistics. That method writes the accident array and, for each record, its scalar fields,
 * its acceleration samples, and its nullable location and speeds.
 */
#region Using Directives

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sa
{
	public class AccidentsStatisticsWriter : ICustomWriter<AccidentsStatistics>,
	                                         ICustomWriter<IStatistics>
	{
		#region Explicit Interface Methods

		public void Write(SerializationStream stream, IStatistics data)
		{
			// Any statistics object that is not AccidentsStatistics becomes null here and is
			// written as a null object.
			stream.WriteNullableClass(data as AccidentsStatistics, WriteStatistics);
		}

		#endregion

		#region Public Methods and Operators

		public void Write(SerializationStream stream, AccidentsStatistics data)
		{
			stream.WriteNullableClass(data, WriteStatistics);
		}

		#endregion

		#region Methods

		private static void WriteAccidentStatistics(SerializationStream stream, AccidentStatistics data)
		{
			stream.Write(data.AccidentNumber);
			stream.Write(data.AccidentDate);
			stream.Write(data.ReceiveTime);
			// A null acceleration array is written as an empty one, so the element writer always
			// receives an array.
			stream.WriteArray(data.AccidentData ?? new AccidentAccelerationStatistics[0],
			                  WriteAccidentAccelerationStatistics);
			stream.WriteNullable(data.Location, stream.Write);
			stream.WriteNullable(data.SpeedKmh, stream.Write);
			stream.WriteNullable(data.SpeedGpsKmh, stream.Write);
			stream.Write(data.Address);
		}

		private static void WriteAccidentAccelerationStatistics(SerializationStream stream,
		                                                        AccidentAccelerationStatistics acceleration)
		{
			stream.Write(acceleration.StateX);
			stream.Write(acceleration.StateY);
			stream.Write(acceleration.StateZ);
		}

		private static void WriteStatistics(SerializationStream stream, AccidentsStatistics statistics)
		{
			// A null Accidents array is likewise written as empty; only the outer object can be
			// written as null.
			stream.WriteNullableArray(statistics.Accidents ?? new AccidentStatistics[0], WriteAccidentStatistics);
		}

		#endregion
	}
}

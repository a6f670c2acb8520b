/*
 * Deserializes accident statistics from a DeserializationStream, reading fields in exactly the
 * order the accident writer emits them. Both interface Read methods go through ReadNullableClass
 * with ReadStatistics, so the outer object may come back null. Inside it, the accident array is
 * read as a nullable array, then each record and each of its acceleration samples in turn.
 */
#region Using Directives

using System;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sa
{
	public class AccidentsStatisticsReader : ICustomReader<AccidentsStatistics>,
	                                         ICustomReader<IStatistics>
	{
		#region Public Methods and Operators

		public IStatistics Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStatistics);
		}

		#endregion

		#region Explicit Interface Methods

		AccidentsStatistics ICustomReader<AccidentsStatistics>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStatistics);
		}

		#endregion

		#region Methods

		private static AccidentStatistics ReadAccidentStatistics(DeserializationStream stream)
		{
			// The reads must follow the writer's order: number, accident date, receive time,
			// accelerations, location, speed, GPS speed, then address. Moving any read shifts
			// every later field.
			uint accidentNumber = stream.ReadUInt32();
			DateTime accidentDate = stream.ReadDateTime();
			DateTime receiveTime = stream.ReadDateTime();
			// Each sample is three Int16 values read as X, Y and Z, matching
			// WriteAccidentAccelerationStatistics.
			AccidentAccelerationStatistics[] accelerations = stream.ReadArray(ReadAccelerationStatistics);
			Location? location = stream.ReadNullable(stream.ReadLocation);
			double? speedKmh = stream.ReadNullable(stream.ReadDouble);
			double? speedGpsKmh = stream.ReadNullable(stream.ReadDouble);
			string address = stream.ReadString();

			return new AccidentStatistics
			       {
				       AccidentNumber = accidentNumber,
				       AccidentDate = accidentDate,
				       ReceiveTime = receiveTime,
				       AccidentData = accelerations,
				       Location = location,
				       SpeedKmh = speedKmh,
				       SpeedGpsKmh = speedGpsKmh,
				       Address = address
			       };
		}

		private static AccidentAccelerationStatistics ReadAccelerationStatistics(DeserializationStream stream)
		{
			short stateX = stream.ReadInt16();
			short stateY = stream.ReadInt16();
			short stateZ = stream.ReadInt16();

			return new AccidentAccelerationStatistics { StateX = stateX, StateY = stateY, StateZ = stateZ };
		}

		private AccidentsStatistics ReadStatistics(DeserializationStream stream)
		{
			// The accident array is read as nullable, pairing with WriteNullableArray in the
			// writer.
			return new AccidentsStatistics(stream.ReadNullableArray(ReadAccidentStatistics));
		}

		#endregion
	}
}

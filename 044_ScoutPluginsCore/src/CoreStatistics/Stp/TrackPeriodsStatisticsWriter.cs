/*
 * Writes track-period statistics as a null marker followed by the periods array and then the
 * recoils array. Each period is written as its type byte and time range, and each recoil as its
 * time range. This order must match TrackPeriodsStatisticsReader.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stp
{
	public class TrackPeriodsStatisticsWriter : ICustomWriter<TrackPeriodsStatistics>, ICustomWriter<IStatistics>
	{
		void ICustomWriter<IStatistics>.Write(SerializationStream stream, IStatistics data)
		{
			Write(stream, data as TrackPeriodsStatistics);
		}

		public void Write(SerializationStream stream, TrackPeriodsStatistics data)
		{
			stream.WriteNullableClass(data, WriteStatistics);
		}

		private static void WriteStatistics(SerializationStream stream, TrackPeriodsStatistics statistics)
		{
			// A null array is written as an empty one, so null and empty arrays produce the same
			// bytes.
			stream.WriteArray(statistics.Periods ?? new TrackPeriod[0], WriteTrackPeriod);
			stream.WriteArray(statistics.Recoils ?? new TrackRecoil[0], WriteTrackRecoil);
		}

		private static void WriteTrackPeriod(SerializationStream stream, TrackPeriod period)
		{
			stream.Write((byte)period.PeriodType);
			stream.Write(period.Period);
		}

		private static void WriteTrackRecoil(SerializationStream stream, TrackRecoil recoil)
		{
			stream.Write(recoil.Period);
		}
	}
}

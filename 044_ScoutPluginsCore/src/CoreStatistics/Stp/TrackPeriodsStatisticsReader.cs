/*
 * Reads track-period statistics in the layout that TrackPeriodsStatisticsWriter produces: a null
 * marker, then the periods array, then the recoils array. Each period is a type byte followed by
 * its time range, and each recoil is a time range alone. Both reader interfaces end in the same
 * typed Read.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Stp
{
	public class TrackPeriodsStatisticsReader : ICustomReader<TrackPeriodsStatistics>, ICustomReader<IStatistics>
	{
		IStatistics ICustomReader<IStatistics>.Read(DeserializationStream stream)
		{
			return Read(stream);
		}

		public TrackPeriodsStatistics Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadStatistics);
		}

		private static TrackPeriodsStatistics ReadStatistics(DeserializationStream stream)
		{
			var periods = stream.ReadArray(ReadPeriod);
			var recoils = stream.ReadArray(ReadRecoil);

			return new TrackPeriodsStatistics
			{
				Periods = periods,
				Recoils = recoils
			};
		}

		private static TrackPeriod ReadPeriod(DeserializationStream stream)
		{
			byte periodType = stream.ReadByte();
			DateTimeRange period = stream.ReadDateTimeRange();

			return new TrackPeriod((TrackPeriodType)periodType, period);
		}

		private static TrackRecoil ReadRecoil(DeserializationStream stream)
		{
			DateTimeRange period = stream.ReadDateTimeRange();

			return new TrackRecoil(period);
		}
	}
}

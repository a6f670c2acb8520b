/*
 * Supplies the statistics writer and reader for track-period statistics, handing out the same two
 * instances on every call. This statistic has no settings, so both settings accessors return null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Stp
{
	public class TrackPeriodsStatisticsSerializer : IStatisticsSerializer
	{
		private readonly TrackPeriodsStatisticsWriter _writer = new TrackPeriodsStatisticsWriter();
		private readonly TrackPeriodsStatisticsReader _reader = new TrackPeriodsStatisticsReader();

		public ICustomWriter<IStatistics> GetStatisticsWriter()
		{
			return _writer;
		}

		public ICustomReader<IStatistics> GetStatisticsReader()
		{
			return _reader;
		}

		public ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter()
		{
			return null;
		}

		public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
		{
			return null;
		}
	}
}

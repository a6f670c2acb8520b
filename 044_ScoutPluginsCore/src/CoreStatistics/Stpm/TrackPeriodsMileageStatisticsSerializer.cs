/*
 * Supplies one shared writer and one shared reader for track-period mileage statistics. Each of
 * those classes implements both the statistics and the settings interfaces, so the same instance
 * is returned for statistics and for settings.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Stpm
{
	public class TrackPeriodsMileageStatisticsSerializer : IStatisticsSerializer
	{
		private readonly TrackPeriodsMileageStatisticsWriter _writer = new TrackPeriodsMileageStatisticsWriter();
		private readonly TrackPeriodsMileageStatisticsReader _reader = new TrackPeriodsMileageStatisticsReader();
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
			return _writer;
		}

		public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
		{
			return _reader;
		}
	}
}

/*
 * Exposes one SensorsStatisticsWriter and one SensorsStatisticsReader per instance through
 * IStatisticsSerializer. Each of those objects implements both the statistics and the settings
 * interfaces, so the same instance is returned for both kinds.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Ss
{
    public class SensorsStatisticsSerializer : IStatisticsSerializer
    {
        private readonly SensorsStatisticsWriter _writer = new SensorsStatisticsWriter();
        private readonly SensorsStatisticsReader _reader = new SensorsStatisticsReader();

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

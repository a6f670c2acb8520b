/*
 * Hands out one reader instance and one writer instance, each serving both statistics and
 * settings, because both classes implement the statistics and settings interfaces.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Sgv.Serialization
{
    public class GeofenceVisitsStatisticsSerializer : IStatisticsSerializer
    {
        private readonly GeofenceVisitsStatisticsReader _reader = new GeofenceVisitsStatisticsReader();
        private readonly GeofenceVisitsStatisticsWriter _writer = new GeofenceVisitsStatisticsWriter();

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
            // Returns the same writer object typed as a settings writer, so calls land on its
            // IStatisticsSettings overload.
            return _writer;
        }

        public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
        {
            return _reader;
        }
    }
}

/*
 * Exposes one writer and one reader instance for motor modes statistics, created once per
 * serializer and returned on every call. Both settings accessors return null, so no settings are
 * serialized for this statistics kind.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Smm
{
    public class MotorModesStatisticsSerializer : IStatisticsSerializer
    {
        private readonly MotorModesStatisticsWriter _writer = new MotorModesStatisticsWriter();

        private readonly MotorModesStatisticsReader _reader = new MotorModesStatisticsReader();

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

/*
 * Exposes FDS statistics serialization. The same writer instance serves both statistics and
 * statistics settings, and so does the same reader, because each class implements both interfaces.
 * Both are created once per serializer and shared by every caller.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Fds.Serialization
{
    public class FdsStatisticsSerializer : IStatisticsSerializer
    {
        private readonly FdsStatisticsWriter _reportWriter = new FdsStatisticsWriter();
        private readonly FdsStatisticsReader _reportReader = new FdsStatisticsReader();

        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _reportReader;
        }

        public ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
        {
            return _reportReader;
        }
    }
}

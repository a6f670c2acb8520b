/*
 * Exposes one reader and one writer for fueling/defueling statistics through
 * IStatisticsSerializer. Each object implements both the statistics and the settings interfaces,
 * so the statistics getters and the settings getters return the same instance.
 */
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
    public class FuelingDefuelingSerializer : IStatisticsSerializer
    {
        /// <summary>
        /// Both are created once per serializer and shared by all four getters.
        /// </summary>
        private readonly FuelingDefuelingReader _fuelingDefuelingReader = new FuelingDefuelingReader();
        private readonly FuelingDefuelingWriter _fuelingDefuelingWriter = new FuelingDefuelingWriter();

        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _fuelingDefuelingWriter;
        }

        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _fuelingDefuelingReader;
        }

        public ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter()
        {
            return _fuelingDefuelingWriter;
        }

        public ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader()
        {
            return _fuelingDefuelingReader;
        }
    }
}

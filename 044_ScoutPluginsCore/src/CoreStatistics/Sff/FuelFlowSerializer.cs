/*
 * Hands out one shared FuelFlowReader and FuelFlowWriter pair for fuel flow statistics; both
 * settings accessors return null, so fuel flow statistics are serialized without any settings
 * payload.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Sff
{
    public class FuelFlowSerializer : IStatisticsSerializer
    {
        private readonly FuelFlowReader _reader = new FuelFlowReader();
        private readonly FuelFlowWriter _writer = new FuelFlowWriter();

        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _writer;
        }

        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _reader;
        }

        /// <summary>
        /// Returns null rather than a writer; the settings reader accessor below does the same.
        /// </summary>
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

/*
 * Plugs the fuel-consumption estimate writer and reader into the IStatisticsSerializer contract.
 * Each instance creates one writer and one reader and returns those same objects on every call.
 * These statistics have no settings serialization, so both settings accessors return null.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Sfce
{
    public class FuelConsumptionEstimateSerializer : IStatisticsSerializer
    {
        private readonly FuelConsumptionEstimateWriter _writer = new FuelConsumptionEstimateWriter();
        private readonly FuelConsumptionEstimateReader _reader = new FuelConsumptionEstimateReader();

        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _writer;
        }

        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _reader;
        }

        /// <summary>
        /// Callers must expect null from both settings accessors for this statistics kind.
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

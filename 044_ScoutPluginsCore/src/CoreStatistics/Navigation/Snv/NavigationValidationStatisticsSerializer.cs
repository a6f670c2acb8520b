/*
 * Supplies one writer and one reader for validation statistics, created once with the serializer
 * and reused for every call.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snv
{
    /// <summary>
    /// Сериализатор статистики валидации спутниковой навигации.
    /// </summary>
    public class NavigationValidationStatisticsSerializer : IStatisticsSerializer
    {
        readonly NavigationValidationStatisticsWriter _writer = new NavigationValidationStatisticsWriter();
        readonly NavigationValidationStatisticsReader _reader = new NavigationValidationStatisticsReader();
        
        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _writer;
        }

        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _reader;
        }

        /// <summary>
        /// Validation statistics have no settings, so both settings accessors return null rather
        /// than a writer or a reader.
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

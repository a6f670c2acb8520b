/*
 * Hands out one writer and one reader that are created with the serializer and reused for every
 * call. Each of them implements both the statistics and the settings interfaces, so the same
 * instance is returned for statistics and for settings.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Navigation.Snf
{
    /// <summary>
    /// Сериализатор статистики фильтрации проверки спутниковой навигации.
    /// </summary>
    public class NavigationFiltrationStatisticsSerializer : IStatisticsSerializer
    {
        readonly NavigationFiltrationStatisticsWriter _writer = new NavigationFiltrationStatisticsWriter();
        readonly NavigationFiltrationStatisticsReader _reader = new NavigationFiltrationStatisticsReader();

        public ICustomWriter<IStatistics> GetStatisticsWriter()
        {
            return _writer;
        }

        public ICustomReader<IStatistics> GetStatisticsReader()
        {
            return _reader;
        }

        /// <summary>
        /// Settings go through the same writer object as the statistics, by way of its settings
        /// interface.
        /// </summary>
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

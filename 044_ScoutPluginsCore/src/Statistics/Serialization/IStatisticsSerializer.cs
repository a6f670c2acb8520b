/*
 * Hands out one custom writer and one custom reader for each of two types, IStatistics and
 * IStatisticsSettings.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Statistics.Serialization
{
    public interface IStatisticsSerializer
    {
        ICustomWriter<IStatistics> GetStatisticsWriter();
        ICustomReader<IStatistics> GetStatisticsReader();
        ICustomWriter<IStatisticsSettings> GetStatisticsSettingsWriter();
        ICustomReader<IStatisticsSettings> GetStatisticsSettingsReader();
    }
}

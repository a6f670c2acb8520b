/*
 * Gives IStatisticsSerializer callers the Rs writer and reader, returning the same two instances
 * for both statistics and settings.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs.Serialization
{
	public class RsStatisticsSerializer : IStatisticsSerializer
    {
        /// <summary>
        /// Each object implements both interfaces for its role, so one field backs two getters and
        /// every call returns that same instance.
        /// </summary>
        private readonly RsStatisticsWriter _reportWriter = new RsStatisticsWriter();
        private readonly RsStatisticsReader _reportReader = new RsStatisticsReader();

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

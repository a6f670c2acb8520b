/*
 * Exposes one shared writer and one shared reader for these statistics and their settings through
 * the statistics serializer interface.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;

namespace Scout.Plugins.Core.CoreStatistics.Rmwf.Serialization
{
    public class RmwfStatisticsSerializer : IStatisticsSerializer
    {
        /// <summary>
        /// This one writer is returned both as the statistics writer and as the settings writer, so
        /// it has to implement both writer interfaces.
        /// </summary>
        private readonly RmwfStatisticsWriter _reportWriter = new RmwfStatisticsWriter();
        /// <summary>
        /// The reader is shared in the same way; settings reads reach its explicit
        /// ICustomReader&lt;IStatisticsSettings&gt; implementation.
        /// </summary>
        private readonly RmwfStatisticsReader _reportReader = new RmwfStatisticsReader();

        #region Implementation of IStatisticsSerializer
        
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

        #endregion
    }
}

/*
 * Hands out one RmpReportReader and one RmpReportWriter, each serving as both the report and the
 * settings reader or writer, so report and settings go through the same paired instances.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmp.Serialization
{
    public class RmpReportSerializer : IReportSerializer
    {
        public ICustomReader<IReport> GetReportReader()
        {
            return _reader;
        }

        public ICustomWriter<IReport> GetReportWriter()
        {
            return _writer;
        }

        public ICustomWriter<IReportSettings> GetSettingsWriter()
        {
            return _writer;
        }

        public ICustomReader<IReportSettings> GetSettingsReader()
        {
            return _reader;
        }

        /// <summary>
        /// Each getter returns the same instance on every call; the reader also serves settings
        /// reads, and the writer serves settings writes.
        /// </summary>
        private readonly RmpReportReader _reader = new RmpReportReader();
        private readonly RmpReportWriter _writer = new RmpReportWriter();
    }
}

/*
 * Bundles one RgvReportReader and one RgvReportWriter and hands them out as the report and
 * settings reader and writer. Both getters of each kind return the same instance, so report and
 * settings work share one reader and one writer.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rgv.Serialization
{
    public class RgvReportSerializer : IReportSerializer
    {
        private readonly RgvReportReader _reader = new RgvReportReader();
        private readonly RgvReportWriter _writer = new RgvReportWriter();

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
    }
}

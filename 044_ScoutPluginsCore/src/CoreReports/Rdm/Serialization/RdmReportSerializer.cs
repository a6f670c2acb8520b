/*
 * Hands out one RdmReportReader and one RdmReportWriter for both reports and report settings. Each
 * instance is created with the serializer and implements both the report and the settings
 * interfaces, so the report getter and the settings getter return the same object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rdm.Serialization
{
    public class RdmReportSerializer : IReportSerializer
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

        private readonly RdmReportReader _reader = new RdmReportReader();
        private readonly RdmReportWriter _writer = new RdmReportWriter();
    }
}

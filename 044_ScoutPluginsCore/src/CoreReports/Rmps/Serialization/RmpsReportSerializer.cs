/*
 * Hands out the reader and writer for this report type through IReportSerializer. One
 * RmpsReportWriter and one RmpsReportReader are created per serializer, and the same objects are
 * returned for both the report and the settings paths, each seen through a different interface.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmps.Serialization
{
    public class RmpsReportSerializer : IReportSerializer
    {
        private readonly RmpsReportWriter _reportWriter = new RmpsReportWriter();

        private readonly RmpsReportReader _reportReader = new RmpsReportReader();

        public ICustomReader<IReport> GetReportReader()
        {
            return _reportReader;
        }

        public ICustomWriter<IReport> GetReportWriter()
        {
            return _reportWriter;
        }

        public ICustomWriter<IReportSettings> GetSettingsWriter()
        {
            return _reportWriter;
        }
        
        public ICustomReader<IReportSettings> GetSettingsReader()
        {
            return _reportReader;
        }
    }
}

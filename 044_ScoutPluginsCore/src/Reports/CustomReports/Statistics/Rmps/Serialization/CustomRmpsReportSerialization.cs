/*
 * Holds one Rmps writer and one Rmps reader, both created once in the constructor. They are
 * exposed through the untyped ICustomWriter and ICustomReader interfaces, so every caller of one
 * instance shares those two objects.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmps.Serialization
{
    public class CustomRmpsReportSerialization
    {
        private readonly CustomRmpsReportWriter _writer;
        private readonly CustomRmpsReportReader _reader;
        public CustomRmpsReportSerialization()
        {
            _writer = new CustomRmpsReportWriter();
            _reader = new CustomRmpsReportReader();
        }

        public ICustomWriter<ICustomReportStatistics> GetReportWriter()
        {
            return _writer;
        }

        public ICustomReader<ICustomReportStatistics> GetReportReader()
        {
            return _reader;
        }
    }
}

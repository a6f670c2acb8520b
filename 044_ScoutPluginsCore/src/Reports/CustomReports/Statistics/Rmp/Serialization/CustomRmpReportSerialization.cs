/*
 * Holds one Rmp writer and one Rmp reader, both created once in the constructor. They are handed
 * out through the untyped ICustomWriter and ICustomReader interfaces, so every caller of the same
 * instance shares those two objects.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.DataSourceReports;

namespace Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp.Serialization
{
    public class CustomRmpReportSerialization
    {
        private readonly CustomRmpReportWriter _writer;
        private readonly CustomRmpReportReader _reader;
        public CustomRmpReportSerialization()
        {
            _writer = new CustomRmpReportWriter();
            _reader = new CustomRmpReportReader();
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

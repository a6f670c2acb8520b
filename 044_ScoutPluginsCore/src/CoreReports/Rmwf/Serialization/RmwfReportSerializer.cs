/*
 * Hands the host one reader and one writer for Rmwf reports, each returned for both report and
 * settings serialization.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rmwf.Serialization
{
    public class RmwfReportSerializer : IReportSerializer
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
        /// Both instances live as long as the serializer, so every Get call returns the same
        /// object.
        /// </summary>
        private readonly RmwfReportReader _reader = new RmwfReportReader();

        private readonly RmwfReportWriter _writer = new RmwfReportWriter();
    }
}

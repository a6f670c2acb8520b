/*
 * Exposes a single CustomReportWriter and a single CustomReportReader behind IReportSerializer.
 * Each of those classes implements both the report and the settings interfaces, so the same
 * instance is returned for reports and for settings.
 */
using Scout.Plugins.Core.Reports.Serialization;

namespace Scout.Plugins.Core.Reports.CustomReports.Serialization
{
    public class CustomReportSerializer : IReportSerializer
    {
        /// <summary>
        /// Both are created once in the constructor, so every getter call returns the same writer
        /// or reader.
        /// </summary>
        readonly CustomReportWriter _writer;
        readonly CustomReportReader _reader;

        public CustomReportSerializer()
        {
            _writer = new CustomReportWriter();
            _reader = new CustomReportReader();
        }

        public Scout.Infrastructure.Serialization.ICustomWriter<IReport> GetReportWriter()
        {
            return _writer;
        }

        public Scout.Infrastructure.Serialization.ICustomReader<IReport> GetReportReader()
        {
            return _reader;
        }

        public Scout.Infrastructure.Serialization.ICustomWriter<Settings.IReportSettings> GetSettingsWriter()
        {
            return _writer;
        }

        public Scout.Infrastructure.Serialization.ICustomReader<Settings.IReportSettings> GetSettingsReader()
        {
            return _reader;
        }
    }
}

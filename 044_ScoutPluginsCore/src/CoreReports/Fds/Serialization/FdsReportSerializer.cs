/*
 * Hands out one FdsReportWriter and one FdsReportReader, both created with the serializer, for
 * reports and for report settings alike. Every call returns the same instance, because each of the
 * two classes implements both the report and the settings interface.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Fds.Serialization
{
    public class FdsReportSerializer : IReportSerializer
    {
        private readonly FdsReportWriter _reportWriter = new FdsReportWriter();
        private readonly FdsReportReader _reportReader = new FdsReportReader();

        #region Implementation of IReportSerializer

        public ICustomWriter<IReport> GetReportWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<IReport> GetReportReader()
        {
            return _reportReader;
        }

        /// <summary>
        /// Returns the report writer again, this time typed as a settings writer.
        /// </summary>
        public ICustomWriter<IReportSettings> GetSettingsWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<IReportSettings> GetSettingsReader()
        {
            return _reportReader;
        }
        #endregion
    }
}

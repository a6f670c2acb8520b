/*
 * Hands out one writer and one reader for the individual sensors report. Each of them serves both
 * the report and its settings, because a single class implements both interface pairs.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual.Serialization
{
    public class RsIndividualReportSerializer : IReportSerializer
    {
        public ICustomWriter<IReport> GetReportWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<IReport> GetReportReader()
        {
            return _reportReader;
        }

        public ICustomWriter<IReportSettings> GetSettingsWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<IReportSettings> GetSettingsReader()
        {
            return _reportReader;
        }

        /// <summary>
        /// Created once per serializer instance, and every getter call returns this same object
        /// rather than a new one.
        /// </summary>
        private readonly RsIndividualReportWriter _reportWriter = new RsIndividualReportWriter();
        private readonly RsIndividualReportReader _reportReader = new RsIndividualReportReader();
    }
}

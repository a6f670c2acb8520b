/*
 * Keeps one writer and one reader for the RMSP report format and hands out these same two
 * instances for both reports and settings. The writer covers reports and settings alike, and so
 * does the reader.
 */
using System.Diagnostics;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp.Serialization
{
    public class RmspReportSerializer : IReportSerializer
    {
        private readonly RmspReportWriter _reportWriter = new RmspReportWriter();
        private readonly RmspReportReader _reportReader = new RmspReportReader();

        public RmspReportSerializer()
        {
            // Raises a trace assertion when the reader's highest supported report version differs
            // from the version the writer stamps on reports.
            Trace.Assert(RmspReportReader.MaxSupportedReportVersion == RmspReportWriter.ReportVersion,
                         "RmspReportReader and RmspReportWriter versions do not match!");
        }

        public ICustomReader<IReport> GetReportReader()
        {
            return _reportReader;
        }

        public ICustomWriter<IReport> GetReportWriter()
        {
            return _reportWriter;
        }

        public ICustomWriter<Scout.Plugins.Core.Reports.Settings.IReportSettings> GetSettingsWriter()
        {
            return _reportWriter;
        }

        public ICustomReader<Scout.Plugins.Core.Reports.Settings.IReportSettings> GetSettingsReader()
        {
            return _reportReader;
        }
    }
}

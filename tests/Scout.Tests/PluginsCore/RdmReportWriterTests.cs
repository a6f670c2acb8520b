using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreReports.Rdm;
using Scout.Plugins.Core.CoreReports.Rdm.Serialization;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// RDM reports written by RdmReportWriter and read by RdmReportReader.
    /// </summary>
    public class RdmReportWriterTests
    {
        [Fact]
        public void ReportWithoutTitles_IsWrittenAndReadBack()
        {
            // A report read from a version 1 payload carries no titles.
            var report = new RdmReport(new RdmReportDataSource
            {
                UnitReports = new[] { new RdmReportUnit { UnitId = 5, UnitTitle = "Truck 5" } }
            });

            var serialized = CustomSerializer.Instance.Serialize<RdmReport>(new RdmReportWriter(), report);
            var read = CustomSerializer.Instance.Deserialize<RdmReport>(new RdmReportReader(), serialized);

            var unit = Assert.Single(read.DataSource.UnitReports);
            Assert.Equal("Truck 5", unit.UnitTitle);
            Assert.NotNull(read.DataSource.Titles);
        }
    }
}

using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The list of report types in the V2 report format, written by its ReportWriter and read by
    /// its ReportReader.
    /// </summary>
    public class ReportReaderV2Tests
    {
        [Fact]
        public void ReportInfoWithoutADefaultTemplateReadsBack()
        {
            var reportTypeId = Guid.NewGuid();
            var info = new ReportInfoDto(reportTypeId, "Trips", "Trips by day", null, true, false,
                new[] { ReportDataSourceType.Statistics }, null, Guid.Empty, null);

            var read = CustomSerializer.Instance.Deserialize<ReportInfoCollectionResponse>(new ReportReader(),
                CustomSerializer.Instance.Serialize<ReportInfoCollectionResponse>(new ReportWriter(), new ReportInfoCollectionResponse(new[] { info })));

            var readInfo = Assert.Single(read.Reports);
            Assert.Equal(reportTypeId, readInfo.ReportTypeId);
            Assert.Equal("Trips", readInfo.Title);
            Assert.Null(readInfo.DefaultTemplate);
            Assert.Equal(Guid.Empty, readInfo.QuickBuildTemplateId);
        }
    }
}

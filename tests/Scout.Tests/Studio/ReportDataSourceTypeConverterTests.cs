using Scout.Plugins.Core.Client.Reports.DataSources;
using Xunit;
using CoreReportDataSourceType = Scout.Plugins.Core.Reports.ReportDataSourceType;

namespace Scout.Tests.Studio
{
    public class ReportDataSourceTypeConverterTests
    {
        // A report type the server offers on statistics is requested on statistics again.
        [Fact]
        public void StatisticsGoesBackToTheServerAsStatistics()
        {
            var client = ReportDataSourceTypeConverter.Convert(CoreReportDataSourceType.Statistics);

            Assert.Equal(CoreReportDataSourceType.Statistics, ReportDataSourceTypeConverter.Convert(client));
        }
    }
}

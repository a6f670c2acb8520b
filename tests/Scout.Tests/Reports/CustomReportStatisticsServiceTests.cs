using System;
using System.Threading;
using System.Threading.Tasks;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.CustomReports.Statistics;
using Scout.Plugins.Core.Reports.Stimulsoft.Services;
using static Scout.Tests.Apps.HttpPackageRepositoryTests;
using Xunit;

namespace Scout.Tests.Reports
{
    /// <summary>
    /// The report service's statistics request (017 CustomReportStatisticsService) against a local
    /// service: the post queues the statistic and returns its id, the get polls for it.
    /// </summary>
    public class CustomReportStatisticsServiceTests
    {
        private static readonly Guid StatisticId = new Guid("0B3E5C1D-7A24-4F8E-9C16-5D2A8E4F6B93");

        [Fact]
        public async Task GetStatisticsData_ServiceFailsThePoll_GivesNull()
        {
            // The post is answered with the id, every poll with 500.
            using (var server = new PackageServer((path, body) => body.Length > 0 ? "\"" + StatisticId + "\"" : null, 500))
            {
                var service = new CustomReportStatisticsService(server.Address + "/");
                var request = new CustomReportStatisticRequestEx
                {
                    UnitIds = new[] { 1 },
                    CustomReportSettings = new CustomReportSettings(new ICustomReportSettings[] { new MoveParkingSettingsDto() })
                };

                var statistics = service.GetStatisticsDataAsync(request, CancellationToken.None);

                var first = await Task.WhenAny(statistics, Task.Delay(TimeSpan.FromSeconds(10)));
                Assert.Same(statistics, first);
                Assert.Null(await statistics);
            }
        }
    }
}

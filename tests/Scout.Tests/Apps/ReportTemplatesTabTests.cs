using System;
using System.Linq;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Scout.Plugins.Core.Reports.Templates;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// The report-templates tab (ReportsTabViewModel) lists a selected position's templates through
    /// the IReportTemplatesRepository that ReportsTabProvider hands it. The view model itself is not
    /// run here: selecting a scope raises its commands' CanExecuteChanged through WPF's Application.
    /// </summary>
    public class ReportTemplatesTabTests
    {
        [Fact]
        public void TemplatesOfASelectedPositionAreRead()
        {
            string positionRequest = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                positionRequest = body;
                return CustomSerializer.Instance.SerializeBase64(new ReportTemplateWriter(), new ReportTemplateDtoCollection
                {
                    ReportTemplates = new[]
                    {
                        new ReportTemplateDto { ReportTemplateId = 9, Name = "Trips", Description = "late" },
                        new ReportTemplateDto { ReportTemplateId = 4, Name = "Fuel", Description = "tanks" }
                    }
                });
            }))
            {
                IReportTemplatesRepository repository = new HttpReportsClientRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                var templates = repository.GetReportTemplatesForPosition(new ObjectIdRequest(12)).ReportTemplates;

                Assert.Equal(new object[] { 9, "Trips", "late", 4, "Fuel", "tanks" },
                    templates.SelectMany(t => new object[] { t.ReportTemplateId, t.Name, t.Description }).ToArray());
                Assert.Equal(12, CustomSerializer.Instance.Deserialize<ObjectIdRequest>(new ObjectOperationsReader(), positionRequest).Id);
                Assert.Equal("POST /V1/reports/R/templates/position ", server.Requests.Single());
            }
        }
    }
}

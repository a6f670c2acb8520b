using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Accounts.Serialization;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.RetranslationsModule;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.Platform2.Gateways.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Scout.Plugins.Core.Reports.Templates;
using Scout.Plugins.Core.Retranslations;
using Scout.Plugins.Core.Retranslations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Units.Serialization;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// The administration app's jobs reach the server through the repositories CoreManagerModule
    /// registers on the login connection; a local server answers each in its wire format.
    /// </summary>
    public class ManagerRepositoriesTests
    {
        private static readonly CustomSerializer Wire = CustomSerializer.Instance;

        [Fact]
        public void RetranslationsAreListedAndCreated()
        {
            RetranslationCreationRequest created = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/V0/retranslations/R/")
                    return Wire.SerializeBase64(new RetranslationsWriter(), new RetranslationPreviewDtoCollection(new[] {
                        new RetranslationPreviewDto(4, true, "To EGTS", "d", Guid.Empty, Guid.Empty, new byte[] { 1 }, new byte[0], new Dictionary<string, string> { ["host"] = "h" }) }));
                created = Wire.Deserialize<RetranslationCreationRequest>(new RetranslationsReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectIdResponse(true, 5));
            }))
            {
                var repository = new HttpRetranslationsRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                var preview = repository.GetAllRetranslations().RetranslationPreviews.Single();
                Assert.Equal(new object[] { 4, true, "To EGTS", "h" }, new object[] { preview.DomainId, preview.IsStarted, preview.Name, preview.Properties["host"] });

                var response = repository.CreateRetranslation(new RetranslationCreationRequest("New", "", Guid.NewGuid(), Guid.NewGuid(), new byte[] { 2 }, new byte[] { 3 }, new[] { 11, 12 }, new RetranslationTerminalIdDto[0]));
                Assert.Equal(5, response.Id);
                Assert.Equal("New", created.Name);
                Assert.Equal(new[] { 11, 12 }, created.AssignedTerminals);
                Assert.Equal(new[] { "GET /V0/retranslations/R/ ", "POST /V0/retranslations/W/ " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void ReportTemplatesOfAScopeAreReadAndATemplateCreated()
        {
            var typeId = Guid.NewGuid();
            string scopeRequest = null;
            ReportTemplateDto created = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/V1/reports/R/templates/scope")
                {
                    scopeRequest = body;
                    return Wire.SerializeBase64(new ReportTemplateWriter(), new ReportTemplateDtoCollection { ReportTemplates = new[] { new ReportTemplateDto { ReportTemplateId = 8, ReportTypeId = typeId, Name = "Fuel", Body = new byte[] { 9 } } } });
                }
                created = Wire.Deserialize<ReportTemplateDto>(new ReportTemplateReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectIdResponse(true, 21));
            }))
            {
                IReportTemplatesRepository repository = new HttpReportsClientRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                var template = repository.GetReportTemplatesForScope(new ObjectIdRequest(3)).ReportTemplates.Single();
                Assert.Equal(3, Wire.Deserialize<ObjectIdRequest>(new ObjectOperationsReader(), scopeRequest).Id);
                Assert.Equal(new object[] { 8, typeId, "Fuel", new byte[] { 9 } }, new object[] { template.ReportTemplateId, template.ReportTypeId, template.Name, template.Body });

                template.Name = "Fuel copy";
                Assert.Equal(21, repository.CreateReportTemplate(template).Id);
                Assert.Equal(new object[] { "Fuel copy", typeId, new byte[] { 9 } }, new object[] { created.Name, created.ReportTypeId, created.Body });
                Assert.Equal("PUT /V1/reports/W/templates ", server.Requests.Last());
            }
        }

        [Fact]
        public void P2GatewaysAreListed()
        {
            var started = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Utc);
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
                Wire.SerializeBase64(new P2GatewaysWriter(), new P2GatewayInfoCollectionV2(new[] { new P2GatewayInfoV2(2, "gw", "main", 10, 7, null, 1UL << 33, started, started.AddHours(1), true) }))))
            {
                var gateway = new HttpP2TerminalGatewayRepository(new ScoutHttpConnection(new Uri(server.Address), false)).GetAllGatewaysV2().Gateways.Single();

                Assert.Equal(new object[] { 2, "gw", "main", 10u, 7u, null, 1UL << 33, started, started.AddHours(1), true },
                    new object[] { gateway.GatewayId, gateway.GatewayName, gateway.GatewayDescription, gateway.TotalTerminals, gateway.ActiveTerminals, gateway.IsStarted, gateway.MemoryUsed, gateway.StartTime, gateway.LastUpdateTime, gateway.EnableAutoUpdateFirmware });
                Assert.Equal("GET /V0/gatewaysP2/R/ ", server.Requests.Single());
            }
        }

        [Fact]
        public void RecalculationIsSentOnlyToAHealthyService()
        {
            string sent = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/api/recalculation/recalculation/health")
                    return "\"Healthy\"";
                sent = body;
                return "{\"Count\":2}";
            }))
            {
                IRecalculationRepository repository = new HttpRecalculationRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                Assert.True(repository.Health());
                var request = new RecalculationRequest { StartDate = new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc) };
                request.RecalculationUnits.Add(new RecalculationUnitModel { UnitId = 31 });
                request.RecalculationUnits.Add(new RecalculationUnitModel { UnitId = 32 });

                Assert.Equal(2, repository.Send(request).Count);
                Assert.Contains("{\"UnitId\":31},{\"UnitId\":32}", sent);
                Assert.Equal("POST /api/recalculation/recalculation ", server.Requests.Last());
            }
            // A service that cannot be reached is unhealthy, so the unit tab offers no wizard.
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) => null, 503))
                Assert.False(new HttpRecalculationRepository(new ScoutHttpConnection(new Uri(server.Address), false)).Health());
        }

        [Fact]
        public void EditedTerminalAndUnitAreSavedAndAFailureKeepsTheServerText()
        {
            TerminalDto terminal = null;
            UnitDto unit = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/V0/units/W/terminals")
                {
                    terminal = Wire.Deserialize<TerminalDto>(new UnitsReader(), body);
                    return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectOperationResponse(true));
                }
                unit = Wire.Deserialize<UnitDto>(new UnitsReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectOperationResponse(false, "Name taken"));
            }))
            {
                IUnitsRepository repository = new HttpUnitsRepository(new ScoutHttpConnection(new Uri(server.Address), false));
                var edited = new UnitDto { UnitId = 6, Name = "Truck 6", CompanyId = 1, Role = PositionRole.Owner };

                Assert.True(repository.UpdateTerminal(new TerminalDto { TerminalId = 40, SimNumber = "+7900", UnitId = 6, Unit = edited, CompanyId = 1 }).Result);
                Assert.Equal(new object[] { 40, "+7900", 6, "Truck 6" }, new object[] { terminal.TerminalId, terminal.SimNumber, terminal.UnitId, terminal.Unit.Name });

                var response = repository.UpdateUnit(edited);
                Assert.False(response.Result);
                Assert.Equal("Name taken", response.ErrorText);
                Assert.Equal(new object[] { 6, "Truck 6", PositionRole.Owner }, new object[] { unit.UnitId, unit.Name, unit.Role });
                Assert.Equal(new[] { "POST /V0/units/W/terminals ", "POST /V0/units/W/ " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void MassEditedUserIsSavedWithItsChangedProperties()
        {
            SaveAccountRequestV3 saved = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                saved = Wire.Deserialize<SaveAccountRequestV3>(new AccountsReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectOperationResponse(true));
            }))
            {
                // As UserTabViewModel.SaveMany edits each selected user.
                var editor = new AccountExtraDataDto(17, null).ToEditor();
                editor.Login = "driver";
                editor.IsEnabled = false;
                editor.BlockingDescription = "Left";
                editor.UserType = (int)AccountType.Template;

                Assert.True(new HttpScopesRepository(new ScoutHttpConnection(new Uri(server.Address), false)).UpdateAccount(new SaveAccountRequestV3(editor.Save())).Result);

                var account = saved.AccountExtraData.ToView();
                Assert.Equal(new object[] { 17, "driver", false, "Left", (int)AccountType.Template, null },
                    new object[] { account.AccountId, account.Login, account.IsEnabled, account.BlockingDescription, account.UserType, account.IsExtendedFunctionalityModeEnabled });
                Assert.Equal("POST /V0/users/W/accounts/v3 ", server.Requests.Single());
            }
        }
    }
}

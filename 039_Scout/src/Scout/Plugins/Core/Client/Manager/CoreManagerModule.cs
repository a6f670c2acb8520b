/*
 * Wires the core manager plugin into the client. The constructor builds four inner plugins and one
 * authorizer, then subscribes a handler to successful login. That handler points the configuration
 * and the shared server connection at the authorizer's host. It then registers device type
 * descriptors, protocol descriptors, serializers, configuration editors and repositories, and
 * every HTTP repository among them uses that one connection. Plug, Start, Stop and UnPlug forward
 * to the inner plugins and add their own steps: registering the authorizer and converters,
 * starting a cluster ping keeper and a desktop-command controller, and removing registrations
 * again. The XL profile flag computed at login is state that Start reads later, and desktop
 * commands received afterwards can trigger a delayed logout or a capability refresh.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Configuration;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.Email;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Repositories;
using Scout.Platform.Metadata.ClientLimitations;
using Scout.Platform.Metadata.SupportedServices;
using Scout.Plugins.Core.Billings;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.DesktopCommands;
using Scout.Plugins.Core.Client.Email;
using Scout.Plugins.Core.Client.Login;
using Scout.Plugins.Core.Client.Manager.Gateways;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Adm;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ArusNavi;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Navtelecom;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutBeacon;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutData;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ScoutOpen;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Teltonika;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.RetranslationsModule;
using Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Repositories;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.CoreHttpRepositories;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.CoreProtocols.Egts;
using Scout.Plugins.Core.CoreProtocols.Egts.Serialization;
using Scout.Plugins.Core.CoreProtocols.GelixLite;
using Scout.Plugins.Core.CoreProtocols.GelixLite.Serialization;
using Scout.Plugins.Core.CoreProtocols.Navtelecom.Serialization;
using Scout.Plugins.Core.CoreProtocols.ScoutAt100;
using Scout.Plugins.Core.CoreProtocols.ScoutBeacon;
using Scout.Plugins.Core.CoreProtocols.ScoutBeacon.Serialization;
using Scout.Plugins.Core.CoreProtocols.ScoutData;
using Scout.Plugins.Core.CoreProtocols.ScoutData.Serialization;
using Scout.Plugins.Core.CoreProtocols.ScoutOpen.Serialization;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.DriverTokens;
using Scout.Plugins.Core.DriverTokens.Core;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.DesktopCommands;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Licensing;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Platform2;
using Scout.Plugins.Core.Protocols.Common;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.CustomReports.Serialization;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Retranslations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Terminals.AutoUpdate;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Client.Manager
{
    /// <summary>
    /// Acts as one IPlugin that fans its lifecycle calls out to the inner plugins. Most of its own
    /// registration work happens in the login handler rather than in Plug, because the repositories
    /// are built with the authenticated connection that only exists by then.
    /// </summary>
    public class CoreManagerModule :
        IPlugin
    {
        /// <summary>
        /// Only builds objects and subscribes the login handler; nothing is registered in the
        /// controllers here. The handler runs again on every successful login, so each login
        /// registers everything anew against the connection of that login.
        /// </summary>
        public CoreManagerModule()
        {
            // The array's order is the order in which Plug, UnPlug, Start and Stop call the inner
            // plugins.
            innerPlugins = new IPlugin[] { 
				new ScopesModule(),
				new Gateways.TerminalsGatewayModule(),
				new RetranslationsBootstrap.RetranslationsPlugin(),
				new ReportsModule()
			};

            // One authorizer instance is shared: Plug registers it and UnPlug removes it, the
            // login handler reads its HostUrl and Connection, and Start reads its Connection again
            // to decide on the cluster keeper.
            authorizer = new CoreAuthorizer();

            AuthorizationController.Instance.LoginSucceededEvent += delegate(object a, EventArgs b)
            {
                // The host resolved by the authorizer becomes the connection string before
                // anything else touches the connection.
                var hostSelectorUrl = authorizer.HostUrl;
                ConfigurationController.Instance.SetConnectionString(Configuration.ScoutServerUrl, hostSelectorUrl, null);

                var currentHttpConnection = authorizer.Connection;
                // Authorization is switched on before the connection is made current and handed to
                // the repositories below, so they all share this one object and this setting.
                currentHttpConnection.UseAuthorization = true;

                ScoutServerConnection.Instance.SetCurrentConnection(currentHttpConnection);

                // The capability repository is registered and settings refreshed first, because
                // isCurrentProfileXl on the next step reads through CapabilityModel.
                RepositoryController.Instance.RegisterRepository<ICapabilityRepository>(new HttpCapabilityRepository(currentHttpConnection));
                CapabilityModel.Instance.UpdateSettings();

				// Kept in a field because Start reads it later; if the capability lookup throws,
				// the profile counts as not XL.
				isXlProfile = isCurrentProfileXl();

                // A fixed set of device type descriptors, registered whatever the profile is; each
                // call pairs a device id with a new descriptor instance.
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt500, new Plugins.Core.CoreDevices.ScoutMt500DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt600, new Plugins.Core.CoreDevices.ScoutMt600DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt700, new Plugins.Core.CoreDevices.ScoutMt700DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt700_285, new Plugins.Core.CoreDevices.ScoutMt700_285DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt700_Dvr, new Plugins.Core.CoreDevices.ScoutMt700_DvrDeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt900_Dvr, new Plugins.Core.CoreDevices.ScoutMt900_DvrDeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt800, new Plugins.Core.CoreDevices.ScoutMt800DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt850Plus, new Plugins.Core.CoreDevices.ScoutMt850_860DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt900, new Plugins.Core.CoreDevices.ScoutMt900DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutAt100, new Plugins.Core.CoreDevices.ScoutAt100DeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutBeacon, new Plugins.Core.CoreDevices.ScoutBeaconDeviceTypeDescriptor());

                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutOpen, new Plugins.Core.CoreDevices.ScoutOpenDeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.Egts, new Plugins.Core.CoreDevices.EgtsDeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.GelixLite, new Plugins.Core.CoreDevices.GelixLiteDeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutNavigatorLight, new Plugins.Core.CoreDevices.ScoutNavigatorLightDeviceTypeDescriptor());
                DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutNavigator, new Plugins.Core.CoreDevices.ScoutNavigatorDeviceTypeDescriptor());
                // Both navigator types are marked as restricted from creation and MT600 as
                // restricted from firmware edit; UnPlug removes exactly these three marks.
                DeviceTypeRestrictionsController.Instance.RegisterCreationRestrictedDevice(ScoutDevices.ScoutNavigatorLight);
                DeviceTypeRestrictionsController.Instance.RegisterCreationRestrictedDevice(ScoutDevices.ScoutNavigator);
                DeviceTypeRestrictionsController.Instance.RegisterFirmwareEditRestrictedDevice(ScoutDevices.ScoutMt600);

                // Fixed protocol descriptors, registered before the ProtocolRegister loop and
                // independent of the profile.
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutData, new ScoutDataProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutOpen, new ScoutOpenProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutMt500, new ScoutMt500ProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutMt600, new ScoutMt600ProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutMt700, new ScoutMt700ProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutMt700_285, new ScoutMt700_285ProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutMt800, new ScoutMt800ProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutAt100, new ScoutAt100ProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.ScoutBeacon, new ScoutBeaconProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.Egts, new EgtsProtocolDescriptor());
                DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(ScoutProtocols.GelixLite, new GelixLiteProtocolDescriptor());

                // The beacon protocol gets its serializer and editor here, ahead of the loop.
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutBeacon, new ScoutBeaconProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutBeacon, new ScoutBeaconProtocolConfigurationEditor());

                // Each protocol from ProtocolRegister is registered only when it is not XL-only or
                // the profile is XL. Example: a protocol with ForXlOnly true on a non-XL profile
                // is skipped entirely, while one with ForXlOnly false and no DeviceId gets a
                // protocol descriptor but no device type descriptor.
                foreach (var protocol in ProtocolRegister.GetProtocols())
                {
                    if (!protocol.ForXlOnly || isXlProfile)
                    {
                        if (protocol.DeviceId.HasValue)
                        {
                            DeviceTypeDescriptionController.Instance.RegisterDescriptor(protocol.DeviceId.Value, protocol.DeviceTypeDescriptor);
                        }

                        DeviceDataProtocolDescriptionController.Instance.RegisterDescriptor(protocol.ProtocolId, protocol.ProtocolDescriptor);

						// The serializer is optional per protocol; when it is null no serializer
						// call is made for that id.
						if (protocol.ProtocolSerializer != null)
						{
							DeviceDataProtocolSerializationController.Instance.RegisterSerializer(protocol.ProtocolId, protocol.ProtocolSerializer);
						}

                        // Editors come from the protocolEditors map rather than from the protocol
                        // entry, so only protocol ids present in that map get an editor here.
                        if (protocolEditors.ContainsKey(protocol.ProtocolId))
                        {
                            DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(protocol.ProtocolId, protocolEditors[protocol.ProtocolId]);
                        }
                    }
                }

                // These serializer and editor pairs are registered after the loop, so for these
                // ids they are the last registrations this handler makes.
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.GelixLite, new GelixLiteProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.GelixLite, new GelixLiteEditorAdapters.GelixLiteProtocolEditor());

				DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.Egts, new EgtsProtocolConfigurationSerializer());
				DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.Egts, new EgtsEditorAdapters.EgtsProtocolEditor());

				DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.Navtelecom, new NavtelecomProtocolConfigurationSerializer());
				DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.Navtelecom, new NavtelecomProtocolConfigurationEditor());

                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutOpen, new ScoutOpenProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutOpen, new ScoutOpenProtocolConfigurationEditor());

                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutData, new ScoutDataProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutData, new ScoutDataProtocolConfigurationEditor());
                // ScoutAt100 and the MT600, MT700, MT700_285 and MT800 protocols reuse the
                // ScoutData serializer and editor types, each registration with its own new
                // instance.
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutAt100, new ScoutDataProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutAt100, new ScoutDataProtocolConfigurationEditor());
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutMt600, new ScoutDataProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutMt600, new ScoutDataProtocolConfigurationEditor());
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutMt700, new ScoutDataProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutMt700, new ScoutDataProtocolConfigurationEditor());
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutMt700_285, new ScoutDataProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutMt700_285, new ScoutDataProtocolConfigurationEditor());
                DeviceDataProtocolSerializationController.Instance.RegisterSerializer(ScoutProtocols.ScoutMt800, new ScoutDataProtocolConfigurationSerializer());
                DeviceDataProtocolViewController.Instance.RegisterConfigurationEditor(ScoutProtocols.ScoutMt800, new ScoutDataProtocolConfigurationEditor());

                // Every HTTP repository below is built on the same current connection; the email
                // repository is the one built without it.
                RepositoryController.Instance.RegisterRepository<IPackageRepository>(new HttpPackageRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<ILoginRepository>(new HttpLoginRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IUnitsRepository>(new HttpUnitsRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<ITerminalGatewaysRepository>(new HttpTerminalGatewaysRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IScopesRepository>(new HttpScopesRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IStatisticsRepository>(new HttpStatisticsRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IGeozonesRepository>(new HttpGeozonesRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IEmailRepository>(new EmailManager());
                RepositoryController.Instance.RegisterRepository<IDriversRepository>(new HttpDriversRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<ILicensesRepository>(new HttpLicensesRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<ICustomDataRepository>(new HttpCustomDataRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IBillingRepository>(new HttpBillingRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IOnlineDataRepository2>(new HttpOnlineDataRepositoryGuid(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<ISettingsRepository>(new HttpSettingsRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IP2GatewaysRepository>(new HttpP2TerminalGatewayRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IClientRetranslationsRepository>(new HttpRetranslationsRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<ITerminalAutoUpdateRepository>(new HttpTerminalAutoUpdateRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IRecalculationRepository>(new HttpRecalculationRepository(currentHttpConnection));
                // The client-side namesake of the report interfaces below, which ReportsModel asks the
                // controller for when the report-templates tab adds or edits a template.
                RepositoryController.Instance.RegisterRepository<Client.Reports.IReportsClientRepository>(new Client.Reports.HttpReportsClientRepository(currentHttpConnection));
                RepositoryController.Instance.RegisterRepository<IReportTemplatesRepository>(new HttpReportsClientRepository(currentHttpConnection));
                // The null-conditional on Instance skips the registration when the controller
                // instance is null.
                RepositoryController.Instance?.RegisterRepository<IReportsClientRepository>(new HttpReportsClientRepository(currentHttpConnection));
                RepositoryController.Instance?.RegisterRepository<IDesktopCommandsRepository>(new HttpDesktopCommandsRepository(currentHttpConnection));
                
                // Account info is loaded only after all repositories are registered, and the XL
                // flag computed for this login is handed to ScopesModel.
                ScopesModel.Instance.LoadAccountInfo();
				ScopesModel.Instance.SetIsXl (isXlProfile);
            };
        }

        /// <summary>
        /// Returns true only when the supported-services metadata reports a platform configuration
        /// type equal to "Extended" ignoring case, so "extended" also counts. Any exception,
        /// including one raised by the blocking capability request, yields false instead of
        /// reaching the login handler.
        /// </summary>
        private static bool isCurrentProfileXl()
        {
            try
            {
                var currentprofile = getSupportedServicesMetadata();
                return @"Extended".Equals(currentprofile.PlatformConfigurationType, StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Inner plugins are plugged before this module registers its authorizer, the default
        /// driver-token converter and the custom-report serializer. Device, protocol and repository
        /// registrations wait for the login handler.
        /// </summary>
        public void Plug()
        {
            foreach (var module in innerPlugins)
            {
                module.Plug();
            }

            AuthorizationController.Instance.RegisterAuthorizer(authorizer);

            DriverTokenConverterController.Instance.RegisterDriverTokenConverter(Scout.Plugins.Core.DriverTokens.Core.CoreTokenSystemId.TokenSystemId, new DefaultDriverTokenConverter());

            ReportSerializationController.Instance.RegisterSerializer(CoreReportId.CustomReport, new CustomReportSerializer());
        }

        /// <summary>
        /// Undoes Plug and the login handler in one pass: inner plugins first, then the authorizer,
        /// the converter, device type and protocol descriptors, serializers and editors,
        /// restriction marks, the ProtocolRegister entries, the custom-report serializer and the
        /// client reports repository.
        /// </summary>
        public void UnPlug()
        {
            foreach (var module in innerPlugins)
            {
                module.UnPlug();
            }

            AuthorizationController.Instance.UnRegisterAuthorizer(authorizer);

            DriverTokenConverterController.Instance.UnregisterDriverTokenConverter(Scout.Plugins.Core.DriverTokens.Core.CoreTokenSystemId.TokenSystemId);

            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt500);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt600);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt700);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt850Plus);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt900);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt700_285);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt800);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutOpen);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.GelixLite);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.Navtelecom);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutBeacon);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.Egts);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutAt100);
            DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.Teltonika);

            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutMt500);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutMt600);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutMt700);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutMt700_285);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutMt800);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutData);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutOpen);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.GelixLite);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.Navtelecom);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutBeacon);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.Egts);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutAt100);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.ScoutTranslation);
            DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(ScoutProtocols.Teltonika);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.GelixLite);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.GelixLite);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutBeacon);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutBeacon);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.Egts);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.Egts);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutData);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutData);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutAt100);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutAt100);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutMt600);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutMt600);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutMt700);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutMt700);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutMt700_285);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutMt700_285);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutMt800);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutMt800);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.Navtelecom);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.Navtelecom);

            DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(ScoutProtocols.ScoutOpen);
            DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(ScoutProtocols.ScoutOpen);

            // These three calls remove the creation and firmware-edit marks set in the login
            // handler, for the same device ids.
            DeviceTypeRestrictionsController.Instance.UnregisterCreationRestirctedDevice(ScoutDevices.ScoutNavigatorLight);
            DeviceTypeRestrictionsController.Instance.UnregisterCreationRestirctedDevice(ScoutDevices.ScoutNavigator);
            DeviceTypeRestrictionsController.Instance.UnregisterFirmwareEditRestirctedDevice(ScoutDevices.ScoutMt600);

            // Mirrors the login loop but has no ForXlOnly check, so it runs for every protocol
            // ProtocolRegister returns. Serializer and editor removal use the same conditions as
            // registration: a non-null serializer and presence in protocolEditors.
            foreach (var protocol in ProtocolRegister.GetProtocols())
            {
                if (protocol.DeviceId.HasValue)
                {
                    DeviceTypeDescriptionController.Instance.UnregisterDescriptor(protocol.DeviceId.Value);
                }
                DeviceDataProtocolDescriptionController.Instance.UnregisterDescriptor(protocol.ProtocolId);

                if (protocol.ProtocolSerializer != null)
                {
                    DeviceDataProtocolSerializationController.Instance.UnregisterSerializer(protocol.ProtocolId);
                }

                if (protocolEditors.ContainsKey(protocol.ProtocolId))
                {
                    DeviceDataProtocolViewController.Instance.UnregisterConfigurationEditor(protocol.ProtocolId);
                }
            }

            ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.CustomReport);
            // Removes the client-side reports repository that the report-templates tab looks up.
            RepositoryController.Instance.UnRegisterRepository<Client.Reports.IReportsClientRepository>();
        }

        /// <summary>
        /// Reads the authorizer's connection at start time. A cluster keeper is created only for a
        /// non-null cluster connection, with ping period and timeout taken from the client
        /// limitations metadata.
        /// </summary>
        public void Start()
        {
            var connection = authorizer.Connection;
            if (connection != null && connection.IsClusterConnection)
            {
                // Blocks until the capability request finishes, since getClientLimitationsMetadata
                // waits on the task's Result.
                var limits = getClientLimitationsMetadata();
                clusterConnectionKeeper = new ScoutClusterConnectionKeeper(connection, limits.PingPeriodMilliseconds, limits.PingTimeoutMilliseconds);
                clusterConnectionKeeper.Start();
            }

            // isXlProfile is set only by the login handler; until a login has run it stays false
            // and no desktop-command controller is created.
            if (this.isXlProfile)
            {
                // The repository comes from the controller, or is null when the controller
                // instance is null; getCommandsFromController is passed as the callback and 15
                // minutes is the interval handed to Start.
                desktopCommands = new DesktopCommandsController(RepositoryController.Instance?.GetRepository<IDesktopCommandsRepository>(), this.getCommandsFromController);
                desktopCommands.Start(TimeSpan.FromMinutes(15));
            }

            // Inner plugins start after this module's own keeper and controller are set up.
            foreach (var module in innerPlugins)
            {
                module.Start();
            }
        }

        /// <summary>
        /// Handles a batch of desktop commands: only commands aimed at the desktop client act, and
        /// of those only Logout and UpdateClientLimitations do more than write a trace line.
        /// </summary>
        private void getCommandsFromController(List<DesktopCommandDto> commands)
        {
            try
            {
                // A null or empty batch returns at once, with nothing logged.
                if (commands == null || commands.Count == 0)
                {
                    return;
                }

                foreach (var command in commands)
                {
                    // Null commands, commands without a target list and commands whose targets
                    // lack DesktopScout are skipped silently.
                    if (command != null && command.TargetClients != null && command.TargetClients.Contains(ClientApplicationType.DesktopScout))
                    {
                        // The trace line records the command id, its type and its creation time.
                        LogManager.MainLog.Trace(string.Format(@"команда с Id:{0} типа {1}, время создания {2}", command.Id, command.CommandType, command.BeginTimeUtc));

                        if (command.CommandType == DesktopCommandType.Logout)
                        {
                            // The logout path only proceeds when a current connection exists and
                            // is enabled; otherwise the command ends after the trace line. One
                            // LogoutEventArgs instance is shared by the timed path and the dialog
                            // path.
                            var connection = ScoutServerConnection.Instance.GetCurrentConnection();
                            var args = new LogoutEventArgs(false);
                            if (connection?.IsEnabled ?? false)
                            {
                                // The same TimeSpan drives both the delay and the minutes shown to
                                // the user: with 5 minutes, TotalMinutes gives 5 in the message
                                // and the timed logout fires after 5 minutes.
                                var waitPeriodTime = TimeSpan.FromMinutes(5);
                                // Timed path: after the delay, a new task rechecks IsEnabled,
                                // stops the session and logs out on the UI thread. The surrounding
                                // try/catch does not cover this work, since it runs after this
                                // method has returned.
                                System.Threading.Tasks.Task.Delay(waitPeriodTime).ContinueWith(t =>
                                {
                                    return System.Threading.Tasks.Task.Factory.StartNew(() =>
                                    {
                                        if (connection?.IsEnabled ?? false)
                                        {
                                            connection.StopSession();
                                            ThreadExtensions.BeginInvokeInUiThread(() =>
                                            {
                                                AuthorizationController.Instance.Logout(args);
                                            });
                                        }
                                    });
                                });

                                // Dialog path on the UI thread: the message tells the user the
                                // application will close in that many minutes and asks them to
                                // save temporary data, under an administrator-message title.
                                ThreadExtensions.BeginInvokeInUiThread(() =>
                                {
                                    DialogHelper.ShowMessage($"Приложение будет закрыто через {waitPeriodTime.TotalMinutes} мин. Сохраните временные данные", "Сообщение от администратора", MessageButtons.OK, result =>
                                    {
                                        // Pressing OK (result true) logs out at once instead of
                                        // waiting for the delay; any other result leaves the timed
                                        // path to do it.
                                        if (result == true)
                                        {
                                            // Rechecked because the connection state may have
                                            // changed between showing the dialog and the user's
                                            // answer.
                                            if (connection?.IsEnabled ?? false)
                                            {
                                                connection.StopSession();
                                                ThreadExtensions.BeginInvokeInUiThread(
                                                    () =>
                                                    {
                                                        AuthorizationController.Instance.Logout(args);
                                                    });
                                            }
                                        }
                                    });
                                });
                            }
                        }
                        else if (command.CommandType == DesktopCommandType.UpdateClientLimitations)
                        {
                            // Starts a capability settings refresh; the returned task is not
                            // awaited here.
                            CapabilityModel.Instance.UpdateSettingsAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while walking the batch ends processing of the remaining commands
                // and goes to the debug log instead of back to the caller.
                LogManager.DebugLog.ErrorException(@"Ошибка при получении списка команд", ex);
            }
        }

        /// <summary>
        /// Inner plugins stop first. The keeper and the desktop-command controller use
        /// null-conditional calls because Start creates them only under conditions.
        /// </summary>
        public void Stop()
        {
            foreach (var module in innerPlugins)
            {
                module.Stop();
            }

            clusterConnectionKeeper?.Stop();
            desktopCommands?.Stop();
        }

        public ScoutId GetId()
        {
            return CoreScoutId.ManagerPackageId;
        }

        /// <summary>
        /// Wraps the capabilities stored under the view's key and blocks on Result; a failed task
        /// reaches the caller as an AggregateException.
        /// </summary>
        private static ClientLimitationMetadataView getClientLimitationsMetadata()
        {
            return new ClientLimitationMetadataView(CapabilityModel.Instance
                .GetCapabilitiesAsync(ClientLimitationMetadataView.Key).Result);
        }

        /// <summary>
        /// Same blocking pattern as the limitations lookup; its only caller here,
        /// isCurrentProfileXl, turns any failure into false.
        /// </summary>
        private static SupportedServicesMetadataView getSupportedServicesMetadata()
        {
            return new SupportedServicesMetadataView(CapabilityModel.Instance
                .GetCapabilitiesAsync(SupportedServicesMetadataView.Key).Result);
        }

		/// <summary>
		/// Set once in the constructor; every lifecycle method walks it in array order.
		/// </summary>
		private IPlugin[] innerPlugins;
		private CoreAuthorizer authorizer;

        /// <summary>
        /// Stays null unless Start found a cluster connection.
        /// </summary>
        private ScoutClusterConnectionKeeper clusterConnectionKeeper;

        /// <summary>
        /// Maps protocol ids to the editor used by both ProtocolRegister loops. The instances are
        /// built once per module and reused on every login; with the indexer initializer, a
        /// repeated key would keep the last value.
        /// </summary>
        ConcurrentDictionary<Guid, IDeviceDataProtocolEditor> protocolEditors = new ConcurrentDictionary<Guid, IDeviceDataProtocolEditor>
        {
            [CoreProtocols.ScoutProtocols.ArusNavi] = new ArusNaviProtocolConfigurationEditor(),
            [CoreProtocols.ScoutProtocols.Teltonika] = new TeltonikaProtocolConfigurationEditor(),
            [CoreProtocols.ScoutProtocols.Omnicomm] = new OmnicommEditors.OmnicommProtocolEditor(),
            [CoreProtocols.ScoutProtocols.Galileo] = new GalileoEditors.GalileoProtocolEditor(),
            [CoreProtocols.ScoutProtocols.TaltetixIPS_2_0] = new TaltetixProtocolEditors.TaltetixProtocolConfigurationEditor(),
            [CoreProtocols.ScoutProtocols.Adm] = new AdmProtocolConfigurationEditor(),
        };

		/// <summary>
		/// Written only by the login handler and read by Start; false until a login has completed.
		/// </summary>
		private bool isXlProfile;

        /// <summary>
        /// Stays null unless Start ran with an XL profile.
        /// </summary>
        private DesktopCommandsController desktopCommands;

    }
}

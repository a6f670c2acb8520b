/*
 * Collects fixed identifiers and URI building blocks shared across the plugins. These are GUIDs of
 * non-core extensions, path segments with helpers that assemble service and method URIs from them,
 * and the core's own extension and package ids with their descriptive infos. The method-URI
 * helpers join a single-letter prefix with a path whose leading slashes are trimmed, so callers
 * can pass bare segments such as UnitsBase. All core ids share one version read from this
 * assembly.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Plugins.Extensions;
using Scout.Plugins.Core.SafeDriving;

namespace Scout.Plugins.Core
{
    /// <summary>
    /// Оболочка, облегчающая отображение информации об Id расширений.
    /// </summary>
    public static class NonCoreExtensionIds
    {
        /// <summary>
        /// Экстеншн платформы "Безопасное вождение"
        /// </summary>
        public static readonly Guid SafeDrivingExtensionId = MovingSafetyScoutId.ExtensionId.Id;

        /// <summary>
        /// Экстеншн платформы "Автопарк" (внутреннее имя)
        /// </summary>
        public static readonly Guid AutoparkExtensionId = new Guid("1CFF9109-B606-4989-9DC9-1B26522B837B");

        /// <summary>
        /// Экстеншн платформы "Маршрут-Начисления" (внутреннее имя)
        /// </summary>
        public static readonly Guid PaymentRoadExtensionId = new Guid("693f08aa-2b57-63c7-bde9-595e6d8eea37");

        /// <summary>
        /// Экстеншен платформы "Отчет FDS" (внутреннее имя)
        /// </summary>
        public static readonly Guid FdsExtensionId = new Guid("13bb3e24-1429-6560-c8b5-e913436c1bcc");
        /// <summary>
        /// Like the Autopark, route and FDS ids, this is a literal GUID, unlike
        /// SafeDrivingExtensionId, which is read from another id class.
        /// </summary>
        public static readonly Guid SensorReportExtensionId = new Guid("5a8d51b2-7907-f93d-3efb-a2af27435968");
    }

    /// <summary>
    /// Общие константы адресов платформы Скаут
    /// </summary>
    public static class ScoutHttpUriHelper
    {
        /// <summary>
        /// Single-letter prefixes that start every URI built below. The base address plus a version
        /// forms service roots, and the other three form method URIs.
        /// </summary>
        public static readonly string BaseAddress = "V";
        public static readonly string ReadOnlyBaseAddress = "R";
        public static readonly string WriteOnlyBaseAddress = "W";
        public static readonly string AnnexBaseAddress = "A";
        /// <summary>
        /// The char form feeds TrimStart and char concatenation. SeparatorS is the same slash as a
        /// string, for string.Join and string concatenation.
        /// </summary>
        public static readonly char Separator = '/';
        public static readonly string SeparatorS = "/";

        public static readonly string AuthenticationBase = "login";
        public static readonly string OnlineDataBase = "onlinedata2";
        public static readonly string DistributiveBase = "distributive";
        public static readonly string ScopesBase = "users";
        public static readonly string UnitsBase = "units";
        public static readonly string GeocodingBase = "geocoding";
        public static readonly string GeofenceBase = "geozones";
        public static readonly string EmployeesBase = "drivers";
        public static readonly string PackagesBase = "packages";
        public static readonly string LicensesBase = "licenses";

        public static readonly string BillingBase = "billing";
        public static readonly string FrontendExtensionsBase = "frontend_extensions";
        public static readonly string FrontendProtocolDescriptorBase = "frontend_protocol_descriptors";
        public static readonly string FrontendReportsBase = "frontend_reports";
        public static readonly string ReportsBase = "reports";
        public static readonly string QuickeportsBase = "quickeports";
        public static readonly string ReportTasksBase = "report_tasks";
        public static readonly string GatewaysBase = "gatewaysP2";
        public static readonly string NotificationsBase = "notifications";
        /// <summary>
        /// Static readonly fields initialize in textual order, so NotificationsBase and SeparatorS
        /// must stay above these lines. If they were moved below, they would still be null here,
        /// and this value would become just "notifications", since concatenation treats null as
        /// empty.
        /// </summary>
        public static readonly string NotificationManagementBase = NotificationsBase + SeparatorS + "notifications";
        public static readonly string NotificationChannelsBase = NotificationsBase + SeparatorS + "channels";
        public static readonly string NotificationAddresseesBase = NotificationsBase + SeparatorS + "addressees";
        public static readonly string StudioNotificationsBase = NotificationsBase + SeparatorS + "studio";
        public static readonly string ValidationBase = "validation";
        public static readonly string UnitNotesBase = "unit_notes";
        public static readonly string UnitHistoryBase = "unit_history";
        public static readonly string ClientSettingsBase = "client_settings";
        public static readonly string TrackStatisticsBase = "track_statistics";
        public static readonly string StatisticsBase = "statistics";
        public static readonly string ChartStatisticsBase = "chart_statistics";
        public static readonly string ClientTelemetryBase = "client_telemetry";
        public static readonly string DesktopCommandsBase = "desktop_commands";
        public static readonly string BasingsBase = "basing";
        public static readonly string SafeDrivingBase = "safedriving";
        public static readonly string CapabilityBase = "capabilities";
        public static readonly string MT600ConfiguratorControllerBase = "mt600configuratorcontroller";
        public static readonly string ADispBase = "adisp";
        public static readonly string CustomDataBase = "customdata";
        public static readonly string CrossdomainPolicyBase = "";
        public static readonly string RetranslationsBase = "retranslations";
        public static readonly string GeofencesBase = "geofences";
        public static readonly string UnitProfilesBase = "unit_profiles";
        public static readonly string ForwardGeocoding = "forward_geocoding";
        public static readonly string TerminalAutoUpdatesBase = "terminal_auto_updates";
        public static readonly string TrackFastStatisticsBase = "track_fast_statistics";
        public static readonly string MetricsBase = "metrics";

        /// <summary>
        /// These two are whole service roots (their repositories pass them to the proxy as they
        /// are), so they carry the version prefix already.
        /// </summary>
        public static readonly string OnlineDataGuidBase = CreateBaseServiceUri("onlinedata_guid");
        /// <summary>
        /// Computed by calling CreateBaseServiceUri during type initialization. That works because
        /// BaseAddress and SeparatorS are declared earlier. The result is "V0/fullonlinedata", with
        /// no leading slash.
        /// </summary>
        public static readonly string FullOnlineDataBase = CreateBaseServiceUri("fullonlinedata");

        /// <summary>
        /// Builds "/R/" plus the path with every leading slash removed, so "units/list",
        /// "/units/list" and "//units/list" all give "/R/units/list". A null uri throws
        /// NullReferenceException at TrimStart.
        /// </summary>
        public static string CreateReadOnlyMethodUri(string uri)
        {
            return Separator + ReadOnlyBaseAddress + Separator + uri.TrimStart(Separator);
        }

        /// <summary>
        /// Same shape with the W prefix, so "/unit_notes" gives "/W/unit_notes".
        /// </summary>
        public static string CreateWriteOnlyMethodUri(string uri)
        {
            return Separator + WriteOnlyBaseAddress + Separator + uri.TrimStart(Separator);
        }

        /// <summary>
        /// Same shape with the A prefix, so "adisp" gives "/A/adisp".
        /// </summary>
        public static string CreateAnnexMethodUri(string uri)
        {
            return Separator + AnnexBaseAddress + Separator + uri.TrimStart(Separator);
        }

        /// <summary>
        /// Metrics shared by the client are written under "share", so "tiles" becomes
        /// "/W/share/tiles".
        /// </summary>
        public static string ShareMetricsUri(string uri)
        {
            // The argument's leading slashes are trimmed here, before "share/" is prepended,
            // because the outer call only trims the start of the combined string.
            return CreateWriteOnlyMethodUri("share" + SeparatorS + uri.TrimStart(Separator));
        }

        public static string CreateBaseServiceUri(string uri)
        {
            // The version is fixed at "0", so this overload equals the two-argument one called
            // with "0". string.Join puts the slash between prefix and path, so "units" gives
            // "V0/units". Unlike the method URIs there is no leading slash and the path is not
            // trimmed, so "/units" gives "V0//units".
            var apiVersion = "0";
            return string.Join(SeparatorS, BaseAddress + apiVersion, uri);
        }

        public static string CreateBaseServiceUri(string uri, string apiVersion)
        {
            // Any version text is appended straight to the prefix, so apiVersion "2" with
            // "reports" gives "V2/reports".
            return string.Join(SeparatorS, BaseAddress + apiVersion, uri);
        }
    }

    /// <summary>
    /// СКАУТ Ядро. Идентификатор и модульная версия.
    /// </summary>
    public static class CoreScoutId
    {
        /// <summary>
        /// Read from the version of the assembly that declares this class, so every id and package
        /// id below carries that same version.
        /// </summary>
        public static readonly ScoutVersion Version = new ScoutVersion(typeof(CoreScoutId).Assembly.GetName().Version);

        /// <summary>
        /// Static initializers run in order, so Version is already set when it is passed to each
        /// ScoutId here and below.
        /// </summary>
        public static readonly ScoutId ExtensionId = new ScoutId(new Guid("6775EE0A-4015-407D-80B2-FD9C2B49E098"), Version);

        /// <summary>
        /// Package ids pair a literal GUID with the shared Version.
        /// </summary>
        public static readonly ScoutId AppServerPackageId = new ScoutId(new Guid("927FCA44-295A-459E-B8DB-400663E16024"), Version);
        public static readonly ScoutId StorageServerPackageId = new ScoutId(new Guid("E33C9D17-36B6-4CAE-9D10-E02CFC6D77FD"), Version);
        public static readonly ScoutId GatewayServerPackageId = new ScoutId(new Guid("F1C69F9C-8238-4B27-A1AE-BE2B401DC201"), Version);
        public static readonly ScoutId OlapServerPackageId = new ScoutId(new Guid("ED81625A-82E8-4D0E-A17E-A394BE5677F9"), Version);
        public static readonly ScoutId StreamingServerPackageId = new ScoutId(new Guid("92A1B3EA-F434-41C9-AB7D-4011B8E7903F"), Version);
        public static readonly ScoutId FrontendServerPackageId = new ScoutId(new Guid("3E34A244-DA4E-47FA-AA6D-FE98E4B866A7"), Version);
        public static readonly ScoutId ManagerPackageId = new ScoutId(new Guid("663AAB24-380E-42F9-B4AD-72A3996565B3"), Version);
        public static readonly ScoutId StudioPackageId = new ScoutId(new Guid("6C5C8BC5-0A67-4A85-8F5F-CEF36927D73B"), Version);
        public static readonly ScoutId SilverstudioPackageId = new ScoutId(new Guid("B893BAC0-B451-4559-840A-CFE4E5C57209"), Version);
        public static readonly ScoutId AgentPackageId = new ScoutId(new Guid("B893BAC0-B451-4559-840A-CFE4E5C57209"), Version);
        public static readonly ScoutId OlapAgentPackageId = new ScoutId(new Guid("889512D3-E847-45D5-80D2-0B0382BB2476"), Version);
        public static readonly ScoutId StreamingAgentPackageId = new ScoutId(new Guid("9D2F8DA6-87A4-4981-AA77-7FC9CF9ADDA4"), Version);
        public static readonly ScoutId FrontendAgentPackageId = new ScoutId(new Guid("FF0B3859-DB1A-401D-954C-69434F47D88D"), Version);


        /// <summary>
        /// Each of these six infos carries ExtensionId rather than a package id, so all of them
        /// share the same core id while differing in Name, Title and Description.
        /// </summary>
        public static readonly ExtensionInfo AppServerCoreInfo = new ExtensionInfo
        {
            Description = "СКАУТ-Ядро: Сервер приложений",
            Name = "AppServerCore",
            Title = "СКАУТ-Ядро: Сервер приложений",
            Id = ExtensionId
        };

        public static readonly ExtensionInfo StorageServerCoreInfo = new ExtensionInfo
        {
            Description = "СКАУТ-Ядро: Сервер хранения",
            Name = "StorageServerCore",
            Title = "СКАУТ-Ядро: Сервер хранения",
            Id = ExtensionId
        };

        public static readonly ExtensionInfo GatewayServerCoreInfo = new ExtensionInfo
        {
            Description = "СКАУТ-Ядро: Терминальный шлюз",
            Name = "GatewayServerCore",
            Title = "СКАУТ-Ядро: Терминальный шлюз",
            Id = ExtensionId
        };

        public static readonly ExtensionInfo OlapServerCoreInfo = new ExtensionInfo
        {
            Description = "СКАУТ Сервер Вычислений",
            Name = "ComputingServerCore",
            Title = "СКАУТ Сервер Вычислений",
            Id = ExtensionId
        };

        public static readonly ExtensionInfo StreamingServerCoreInfo = new ExtensionInfo
        {
            Description = "СКАУТ Streaming Сервер",
            Name = "StreamingServerCore",
            Title = "СКАУТ Streaming Сервер",
            Id = ExtensionId
        };

        public static readonly ExtensionInfo FrontendServerCoreInfo = new ExtensionInfo
        {
            Description = "СКАУТ Frontend Сервер",
            Name = "FrontendServerCore",
            Title = "СКАУТ Frontend Сервер",
            Id = ExtensionId
        };
    }
}

/*
 * Implements IUnitsRepository over HTTP, turning each repository call into one request on a shared
 * ScoutHttpConnection. The constructor builds three ScoutHttpProxy objects, for units, unit
 * history and unit notes, each rooted at its own base service URI. All three get the same timeout,
 * and each has writer/reader pairs registered for the request and response types it carries. After
 * construction the proxies are only read. Most public methods pick a proxy, build a relative path
 * with the read-only or write-only URI helper, and return whatever the proxy's Get, Post, Put or
 * Delete yields. Unit, terminal, profile, scope-assignment, spam-day and config-access calls all
 * share the units proxy, while notes and history each use their own.
 */
using System;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Terminals.Serialization;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.TerminalProfiles.Serialization;
using Scout.Plugins.Core.Units.Serialization;
using Scout.Plugins.Core.UnitNotes;
using Scout.Plugins.Core.UnitNotes.Serialization;
using Scout.Plugins.Core.UnitHistories;
using Scout.Plugins.Core.UnitHistories.Serialization;
using ScoutUnit = Scout.Plugins.Core.Units.UnitDto;
using ScoutTerminal = Scout.Plugins.Core.Terminals.TerminalDto;
using ScoutTerminalFirmwareInfo = Scout.Plugins.Core.Terminals.TerminalFirmwareInfo;
using ScoutProfile = Scout.Plugins.Core.TerminalProfiles.TerminalProfileDto;

namespace Scout.Plugins.Core.Units
{
    /// <summary>
    /// Holds no state beyond the three readonly proxies set once in the constructor, so methods
    /// keep no caches and depend on no call order among themselves.
    /// </summary>
    public class HttpUnitsRepository : IUnitsRepository
    {
        /// <summary>
        /// Applied to every proxy whose constructor timeout argument is null, which gives one
        /// minute per request on all three.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Main proxy rooted at the units base URI. Terminal routes such as "terminals/get" also go
        /// through it, not through a separate terminals proxy.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;
        /// <summary>
        /// Proxy rooted at the unit notes base URI, used only by the four note methods near the
        /// end.
        /// </summary>
        private readonly ScoutHttpProxy _unitNotesProxy;
        /// <summary>
        /// Proxy rooted at the unit history base URI, used only by GetUnitHistory.
        /// </summary>
        private readonly ScoutHttpProxy _unitHistoryProxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpUnitsRepository"/> class.
        /// </summary>
        /// <param name="connection">The Scout HTTP connection.</param>
        /// <param name="timeout">Timeout period for any requests with this proxy.</param>
        public HttpUnitsRepository(ScoutHttpConnection connection, TimeSpan? timeout = null)
        {
            // The base URI is fixed here for the proxy's lifetime; each method supplies only its
            // relative path, for example "scope/count".
            _proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.UnitsBase));

            // A null argument falls back to DefaultTimeout. An explicit value such as 30 seconds
            // is used unchanged here and again for the history and notes proxies.
            _proxy.Timeout = timeout ?? DefaultTimeout;

            //TerminalProfile
            var terminalProfilesWriter = new TerminalProfilesWriter();
            // One writer and one reader instance serve every profile-related registration below,
            // so these serializers are shared rather than created per type.
            var terminalProfilesReader = new TerminalProfilesReader();
            
            // Registration goes by generic type argument, so a DTO and its collection type each
            // need a separate call with the same writer/reader pair.
            _proxy.RegisterCustomSerialization<TerminalProfileDto>(terminalProfilesWriter, terminalProfilesReader);
            _proxy.RegisterCustomSerialization<TerminalProfileDtoCollection>(terminalProfilesWriter, terminalProfilesReader);
            _proxy.RegisterCustomSerialization<UpdateTerminalsProfileRequest>(terminalProfilesWriter, terminalProfilesReader);
            _proxy.RegisterCustomSerialization<UpdateTerminalsProfileResponse>(terminalProfilesWriter, terminalProfilesReader);
            _proxy.RegisterCustomSerialization<UnitProfileCollectionResponse>(terminalProfilesWriter, terminalProfilesReader);
            // ApplyFilterSettingsRequest is the body of UpdateTerminalsFiltrationFor, whose
            // UpdateTerminalsProfileResponse reply is registered just above.
            _proxy.RegisterCustomSerialization<ApplyFilterSettingsRequest>(terminalProfilesWriter, terminalProfilesReader);

            //Unit
            var unitsReader = new UnitsReader();
            // This units pair is the most widely shared, covering units, unit types, terminals,
            // previews, counts and licensing filters. It is reused further down for scope-unit,
            // terminal-preview, config-access and unit-type registrations.
            var unitsWriter = new UnitsWriter();
            
            _proxy.RegisterCustomSerialization<UnitDto>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitDtoCollection>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitTypeDto>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitTypeDtoCollection>(unitsWriter, unitsReader);
            // Terminal DTOs use the units serializers. ScoutTerminal is an alias of TerminalDto,
            // so GetTerminal, CreateTerminal and UpdateTerminal all rely on this registration.
            _proxy.RegisterCustomSerialization<TerminalDto>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<TerminalDtoCollection>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitTypeDto>(unitsWriter, unitsReader);
            // Both create-request versions return CreateTerminalsResponse, registered two lines
            // down. CreateTerminals and CreateTerminalsV2 differ only in request type and route.
            _proxy.RegisterCustomSerialization<CreateTerminalsRequest>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<CreateTerminalsRequestV2>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<CreateTerminalsResponse>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitsCountInfo>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<ScopesUnitsCountCollectionDto>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<ScopeUnitIdsResponse>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitPreviewDtoCollection>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitPreviewDto>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitScopesPreviewDtoCollection>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitScopesPreviewDto>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<UnitsDevicesCollectionDto>(unitsWriter, unitsReader);
            // The licensing filter requests back GetLicenseAssignableTerminals and
            // GetLicensingUnitScopesPreviews respectively.
            _proxy.RegisterCustomSerialization<LicenseFiltrationTerminalsRequest>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<LicenseFiltrationUnitsRequest>(unitsWriter, unitsReader);
            _proxy.RegisterCustomSerialization<TerminalAutoUpdateFirmwareCollection>(unitsWriter, unitsReader);
            
            //ObjectOperation
            var objectOperationsWriter = new ObjectOperationsWriter();
            // These generic id, count, chunk and result types are used by most routes. The same
            // two instances are registered again on the history and notes proxies, so all three
            // proxies share them.
            var objectOperationsReader = new ObjectOperationsReader();

            _proxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdResponse>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectGuidRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsRequest>(objectOperationsWriter, objectOperationsReader);
            // ObjectChunkRequest drives the unfiltered "chunk" reads. ObjectRelatedChunkRequest,
            // next, is the body of the scope, position, account and unplugged listing routes.
            _proxy.RegisterCustomSerialization<ObjectChunkRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectRelatedChunkRequest>(objectOperationsWriter, objectOperationsReader);
            _proxy.RegisterCustomSerialization<ObjectIdsResponse>(objectOperationsWriter, objectOperationsReader);
            // ObjectCountResponse is the reply of every "count" route, both GET and POST.
            _proxy.RegisterCustomSerialization<ObjectCountResponse>(objectOperationsWriter, objectOperationsReader);

            //ScopesType
            _proxy.RegisterCustomSerialization<ScopeUnitsDtoCollection>(unitsWriter, unitsReader);

            //TerminalConfiguration
            var terminalConfigurationWriter = new TerminalConfigurationWriter();
            // The terminal configuration pair is registered only for TerminalInfoRequest and
            // TerminalInfo, which back GetTerminalInfo.
            var terminalConfigurationReader = new TerminalConfigurationReader();

            _proxy.RegisterCustomSerialization<TerminalInfoRequest>(terminalConfigurationWriter, terminalConfigurationReader);
            _proxy.RegisterCustomSerialization<TerminalInfo>(terminalConfigurationWriter, terminalConfigurationReader);

            //ScopesType
            var scopesWriter = new ScopesWriter();
            // The scope serializers cover assignment data. AssignedScopesResponse answers the four
            // assignment queries, and ObjectScopesAssignment is the body of AssignUnitScopes and
            // AssignTerminalScopes.
            var scopesReder = new ScopesReader();

            _proxy.RegisterCustomSerialization<AssignedScopesResponse>(scopesWriter, scopesReder);
            _proxy.RegisterCustomSerialization<ObjectScopesAssignment>(scopesWriter, scopesReder);

            // TerminalPreviewDtoCollection is returned by the preview, licensed-preview,
            // protocol-preview and license-assignable terminal routes.
            _proxy.RegisterCustomSerialization<TerminalPreviewDtoCollection>(unitsWriter, unitsReader);

            // TerminalConfigAccessCollection is the body of SaveTerminalConfigAccessProfiles.
            _proxy.RegisterCustomSerialization<TerminalConfigAccessCollection>(unitsWriter, unitsReader);

            // The spam-day types are qualified by the TerminalSpams namespace because no using
            // directive imports it. They serve only GetTerminalsSpamDays.
            var terminalSpamWriter = new TerminalSpams.Serialization.TerminalSpamWriter();
            var terminalSpamReader = new TerminalSpams.Serialization.TerminalSpamReader();
            _proxy.RegisterCustomSerialization<TerminalSpams.TerminalSpamDaysRequest>(terminalSpamWriter, terminalSpamReader);
            _proxy.RegisterCustomSerialization<TerminalSpams.TerminalSpamDaysResponse>(terminalSpamWriter, terminalSpamReader);
            
            //Unit history proxy
            _unitHistoryProxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.UnitHistoryBase));
            // Same timeout rule as the main proxy: the constructor argument, or DefaultTimeout
            // when that is null.
            _unitHistoryProxy.Timeout = timeout ?? DefaultTimeout;
            
            // The history proxy carries only history items and ObjectIdRequest, which matches its
            // single caller, GetUnitHistory.
            var unitHistoryWriter = new UnitHistoryWriter();
            var unitHistoryReader = new UnitHistoryReader();
            
            _unitHistoryProxy.RegisterCustomSerialization<UnitHistoryItemDto>(unitHistoryWriter, unitHistoryReader);
            _unitHistoryProxy.RegisterCustomSerialization<UnitHistoryItemDtoCollection>(unitHistoryWriter, unitHistoryReader);
            
            // Registrations belong to each proxy object, so ObjectIdRequest is registered again
            // here, reusing the serializer instances created for the main proxy.
            _unitHistoryProxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);

            //Unit notes proxy
            _unitNotesProxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.UnitNotesBase));

            _unitNotesProxy.Timeout = timeout ?? DefaultTimeout;
            
            // The note serializers handle UnitNoteDto and its collection, while ids and operation
            // results use the shared object-operation pair.
            var unitNotesWriter = new UnitNoteWriter();
            var unitNotesReader = new UnitNoteReader();


            // These four registrations cover each type the note methods send or receive:
            // ObjectIdRequest for GetUnitNotes, UnitNoteDto for create, update and delete,
            // ObjectOperationResponse for update and delete results, and UnitNoteDtoCollection for
            // reads.
            _unitNotesProxy.RegisterCustomSerialization<ObjectIdRequest>(objectOperationsWriter, objectOperationsReader);

            _unitNotesProxy.RegisterCustomSerialization<ObjectOperationResponse>(objectOperationsWriter, objectOperationsReader);

            _unitNotesProxy.RegisterCustomSerialization<UnitNoteDto>(unitNotesWriter, unitNotesReader);
            _unitNotesProxy.RegisterCustomSerialization<UnitNoteDtoCollection>(unitNotesWriter, unitNotesReader);
            
            _proxy.RegisterCustomSerialization<UnitTypeDtoCollection>(unitsWriter, unitsReader);
        }

        /// <summary>
        /// HTTP GET /units + /units/
        /// </summary>
        public ObjectCountResponse GetAllUnitsCount()
        {
            // This is a GET on the read-only "/" path. The write-only "/" path used by CreateUnit,
            // UpdateUnit and DeleteUnit differs in URI helper and verb.
            return _proxy.Get<ObjectCountResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }

        /// <summary>
        /// HTTP GET /units + /unitIds
        /// </summary>
        public ObjectIdsResponse GetAllUnitsIds()
        {
            // Returns all unit ids in one reply with no paging input, unlike GetAllUnits, which
            // fetches one chunk per call.
            return _proxy.Get<ObjectIdsResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("unitIds"));
        }

        /// <summary>
        /// HTTP POST /units + /units/get
        /// </summary>
        public ScoutUnit GetUnit(ObjectIdRequest request)
        {
            // The id travels in a POST body rather than the URL, and the reply is read as UnitDto
            // through the ScoutUnit alias.
            return _proxy.Post<ObjectIdRequest, ScoutUnit>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("get"));
        }

        /// <summary>
        /// Paged read of all units, where the ObjectChunkRequest body selects the chunk. It sits
        /// beside GetAllUnitsCount the way each filtered list below sits beside its count route.
        /// </summary>
        public UnitDtoCollection GetAllUnits(ObjectChunkRequest request)
        {
            return _proxy.Post<ObjectChunkRequest, UnitDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("chunk"));
        }

        /// <summary>
        /// HTTP POST /units + /units/unplugged/count
        /// </summary>
        public ObjectCountResponse GetUnpluggedUnitsCount(ObjectIdRequest companyId)
        {
            // The count and list routes share a prefix: "unplugged/count" returns only a number,
            // and "unplugged" returns one page of the same set.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(companyId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("unplugged/count"));
        }

        /// <summary>
        /// HTTP POST /units + /units/unplugged
        /// </summary>
        public UnitDtoCollection GetUnpluggedUnits(ObjectRelatedChunkRequest requestWithCompanyId)
        {
            // The ObjectRelatedChunkRequest body carries both the company-related filter and the
            // chunk selection in one object.
            return _proxy.Post<ObjectRelatedChunkRequest, UnitDtoCollection>(requestWithCompanyId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("unplugged"));
        }

        /// <summary>
        /// HTTP POST /units + /units/scope/count
        /// </summary>
        public ObjectCountResponse GetScopeUnitsCount(ObjectIdRequest scopeId)
        {
            // The count takes a bare ObjectIdRequest, while GetScopeUnits sends an
            // ObjectRelatedChunkRequest to fetch one page of the same scope's units.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(scopeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("scope/count"));
        }

        /// <summary>
        /// HTTP POST /units + /units/scope
        /// </summary>
        public UnitDtoCollection GetScopeUnits(ObjectRelatedChunkRequest requestWithScopeId)
        {
            // Uses the same reply type as every other unit listing, so callers handle scope,
            // position and account pages alike.
            return _proxy.Post<ObjectRelatedChunkRequest, UnitDtoCollection>(requestWithScopeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("scope"));
        }

        /// <summary>
        /// HTTP POST /units + /units/position/count
        /// </summary>
        public ObjectCountResponse GetPositionUnitsCount(ObjectIdRequest positionId)
        {
            // Position filter, following the same count-then-page route pair as the scope filter
            // above.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(positionId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("position/count"));
        }

        /// <summary>
        /// HTTP POST /units + /units/position
        /// </summary>
        public UnitDtoCollection GetPositionUnits(ObjectRelatedChunkRequest requestWithPositionId)
        {
            // Listing counterpart of GetPositionUnitsCount, posting to "position" without the
            // "/count" suffix.
            return _proxy.Post<ObjectRelatedChunkRequest, UnitDtoCollection>(requestWithPositionId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("position"));
        }

        /// <summary>
        /// HTTP POST /units + /units/account/count
        /// </summary>
        public ObjectCountResponse GetAccountUnitsCount(ObjectIdRequest accountId)
        {
            // Account filter, following the same count and list pairing as the scope and position
            // routes.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(accountId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("account/count"));
        }

        /// <summary>
        /// HTTP POST /units + /units/account
        /// </summary>
        public UnitDtoCollection GetAccountUnits(ObjectRelatedChunkRequest requestWithAccountId)
        {
            // Returns one page of the account's units as UnitDtoCollection.
            return _proxy.Post<ObjectRelatedChunkRequest, UnitDtoCollection>(requestWithAccountId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("account"));
        }

        /// <summary>
        /// HTTP POST /units + /units/devices
        /// </summary>
        public UnitsDevicesCollectionDto GetUnitsDevices(ObjectIdsRequest unitsIds)
        {
            // Batch lookup by a list of unit ids. The UnitsDevicesCollectionDto reply is
            // registered with the units serializers.
            return _proxy.Post<ObjectIdsRequest, UnitsDevicesCollectionDto>(unitsIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("units/devices"));
        }

        /// <summary>
        /// HTTP POST /units + /units/scopeunitids
        /// </summary>
        public ScopeUnitsDtoCollection GetScopeUnitIds(ObjectIdRequest scopeId)
        {
            // Sends a single scope id and reads the reply as ScopeUnitsDtoCollection, registered
            // in the constructor's scope section with the units serializers.
            return _proxy.Post<ObjectIdRequest, ScopeUnitsDtoCollection>(scopeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopeunitids"));
        }

        /// <summary>
        /// HTTP POST /units + /units/units/previews
        /// </summary>
        public UnitScopesPreviewDtoCollection GetUnitScopesPreviews(ObjectIdRequest scopeId)
        {
            // Returns previews rather than full DTOs for one scope id, in the
            // UnitScopesPreviewDtoCollection shape.
            return _proxy.Post<ObjectIdRequest, UnitScopesPreviewDtoCollection>(scopeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("units/previews"));
        }

        /// <summary>
        /// HTTP POST /units + /units/units/licensing
        /// </summary>
        public UnitScopesPreviewDtoCollection GetLicensingUnitScopesPreviews(LicenseFiltrationUnitsRequest request)
        {
            // Same reply type as GetUnitScopesPreviews, but the LicenseFiltrationUnitsRequest body
            // replaces the scope id.
            return _proxy.Post<LicenseFiltrationUnitsRequest, UnitScopesPreviewDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("units/licensing"));
        }

        /// <summary>
        /// HTTP POST /units + /units/units/previewsbyid
        /// </summary>
        public UnitPreviewDtoCollection GetUnitPreviews(ObjectIdsRequest unitIds)
        {
            // Takes an id list instead of a scope id and returns UnitPreviewDtoCollection, not the
            // scope-preview collection.
            return _proxy.Post<ObjectIdsRequest, UnitPreviewDtoCollection>(unitIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("units/previewsbyid"));
        }

        /// <summary>
        /// HTTP POST /units + /getunits
        /// </summary>
        public UnitDtoCollection GetUnits(ObjectIdsRequest unitsIds)
        {
            // Returns full unit DTOs for an explicit id list, while GetUnitPreviews takes the same
            // input type and returns previews.
            return _proxy.Post<ObjectIdsRequest, UnitDtoCollection>(unitsIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("getunits"));
        }

        /// <summary>
        /// HTTP POST /units + /reportunits
        /// </summary>
        public ObjectIdsResponse GetUnitsLicensedForReport(ObjectGuidRequest reportId)
        {
            // Takes an ObjectGuidRequest rather than ObjectIdRequest and returns only unit ids.
            return _proxy.Post<ObjectGuidRequest, ObjectIdsResponse>(reportId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("reportunits"));
        }

        /// <summary>
        /// HTTP POST /units + /assignment
        /// </summary>
        public AssignedScopesResponse GetUnitAssignedScopes(ObjectIdRequest unitId)
        {
            // Single-unit form; GetUnitsAssignedScopes, below, takes an id list and returns the
            // same response type.
            return _proxy.Post<ObjectIdRequest, AssignedScopesResponse>(unitId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("assignment"));
        }

        /// <summary>
        /// HTTP POST /units + /assignments
        /// </summary>
        public AssignedScopesResponse GetUnitsAssignedScopes(ObjectIdsRequest unitIds)
        {
            // Batch form; its "assignments" path differs from the single form only by the trailing
            // "s".
            return _proxy.Post<ObjectIdsRequest, AssignedScopesResponse>(unitIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("assignments"));
        }

        /// <summary>
        /// HTTP GET /units + /unitscount
        /// </summary>
        public UnitsCountInfo GetAvailableScopesUnitsCountInfo()
        {
            // These three GET routes take no input and return aggregates over available scopes:
            // count info, per-scope counts and unit ids.
            return _proxy.Get<UnitsCountInfo>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("unitscount"));
        }

        /// <summary>
        /// HTTP GET /units + /scopesunitscount
        /// </summary>
        public ScopesUnitsCountCollectionDto GetAvailableScopesUnitsCount()
        {
            // Per-scope counts arrive as a ScopesUnitsCountCollectionDto, registered with the
            // units serializers.
            return _proxy.Get<ScopesUnitsCountCollectionDto>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopesunitscount"));
        }

        /// <summary>
        /// HTTP GET /units + /scopeUnitIds
        /// </summary>
        public ScopeUnitIdsResponse GetAvailableScopesUnitsIds()
        {
            // Per-scope unit ids arrive as a ScopeUnitIdsResponse.
            return _proxy.Get<ScopeUnitIdsResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopeUnitIds"));
        }

        /// <summary>
        /// HTTP GET /terminals + /terminals/
        /// </summary>
        public ObjectCountResponse GetAllTerminalsCount()
        {
            // A GET on the read-only "terminals" path. The write-only "terminals" path serves
            // CreateTerminal, UpdateTerminal and DeleteTerminal with PUT, POST and DELETE.
            return _proxy.Get<ObjectCountResponse>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals"));
        }
        
        /// <summary>
        /// HTTP POST /terminals + /terminals/get
        /// </summary>
        public ScoutTerminal GetTerminal(ObjectIdRequest request)
        {
            // Mirrors GetUnit and reads the reply as TerminalDto through the ScoutTerminal alias.
            return _proxy.Post<ObjectIdRequest, ScoutTerminal>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/get"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/device
        /// </summary>
        public TerminalInfo GetTerminalInfo(TerminalInfoRequest deviceId)
        {
            // The only call using the terminal configuration serializers, which map
            // TerminalInfoRequest to TerminalInfo.
            return _proxy.Post<TerminalInfoRequest, TerminalInfo>(deviceId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/device"));
        }

        public TerminalDtoCollection GetAllTerminals(ObjectChunkRequest request)
        {
            // Paged terminal read; its path matches CreateTerminals' write-only "terminals/chunk",
            // which the URI helper and verb tell apart.
            return _proxy.Post<ObjectChunkRequest, TerminalDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/chunk"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/chunk/configurator
        /// </summary>
        public TerminalDtoCollection GetAllTerminalsForConfigurator(ObjectChunkRequest request)
        {
            // Same request and reply types as GetAllTerminals, but on the "/configurator"
            // sub-route.
            return _proxy.Post<ObjectChunkRequest, TerminalDtoCollection>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/chunk/configurator"));
        }

        /// <summary>
        /// HTTP GET /terminals + /terminals/previews
        /// </summary>
        public TerminalPreviewDtoCollection GetTerminalPreviews()
        {
            // Both preview GETs return TerminalPreviewDtoCollection and differ only in path.
            return _proxy.Get<TerminalPreviewDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/previews"));
        }

        /// <summary>
        /// HTTP GET /terminals + /terminals/licensedpreviews
        /// </summary>
        public TerminalPreviewDtoCollection GetLicensedTerminalPreviews()
        {
            return _proxy.Get<TerminalPreviewDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/licensedpreviews"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/scope/count
        /// </summary>
        public ObjectCountResponse GetScopeTerminalsCount(ObjectIdRequest scopeId)
        {
            // Terminal counterpart of GetScopeUnitsCount, with "terminals/" in front of the same
            // suffix.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(scopeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/scope/count"));
        }

        public TerminalSpams.TerminalSpamDaysResponse GetTerminalsSpamDays(TerminalSpams.TerminalSpamDaysRequest request)
        {
            // Spam-day request and response are serialized by the TerminalSpam pair registered
            // near the end of the constructor.
            return _proxy.Post<TerminalSpams.TerminalSpamDaysRequest, TerminalSpams.TerminalSpamDaysResponse>(request, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/spamdays"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/scope
        /// </summary>
        public TerminalDtoCollection GetScopeTerminals(ObjectRelatedChunkRequest requestWithScopeId)
        {
            // Returns one page of a scope's terminals for the ObjectRelatedChunkRequest body.
            return _proxy.Post<ObjectRelatedChunkRequest, TerminalDtoCollection>(requestWithScopeId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/scope"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/position/count
        /// </summary>
        public ObjectCountResponse GetPositionTerminalsCount(ObjectIdRequest positionId)
        {
            // Position count for terminals, paired with GetPositionTerminals.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(positionId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/position/count"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/position
        /// </summary>
        public TerminalDtoCollection GetPositionTerminals(ObjectRelatedChunkRequest requestWithPositionId)
        {
            // Returns one page of a position's terminals as TerminalDtoCollection.
            return _proxy.Post<ObjectRelatedChunkRequest, TerminalDtoCollection>(requestWithPositionId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/position"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/account/count
        /// </summary>
        public ObjectCountResponse GetAccountTerminalsCount(ObjectIdRequest accountId)
        {
            // Account count for terminals, paired with GetAccountTerminals.
            return _proxy.Post<ObjectIdRequest, ObjectCountResponse>(accountId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/account/count"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/account
        /// </summary>
        public TerminalDtoCollection GetAccountTerminals(ObjectRelatedChunkRequest requestAccountId)
        {
            // Returns one page of an account's terminals as TerminalDtoCollection.
            return _proxy.Post<ObjectRelatedChunkRequest, TerminalDtoCollection>(requestAccountId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/account"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/protocol/previews
        /// </summary>
        public TerminalPreviewDtoCollection GetProtocolAvailableTerminals(ObjectGuidRequest protocolId)
        {
            // Filters terminal previews by a protocol Guid and returns the preview collection
            // shared with the other preview routes.
            return _proxy.Post<ObjectGuidRequest, TerminalPreviewDtoCollection>(protocolId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/protocol/previews"));
        }

        public DeviceIdsCollection GetProtocolAvailableTerminalIds(ObjectGuidRequest protocolId)
        {
            return null;
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/license/previews
        /// </summary>
        public TerminalPreviewDtoCollection GetLicenseAssignableTerminals(LicenseFiltrationTerminalsRequest licenseFiltrationTerminalsRequest)
        {
            // Takes the licensing filter request and returns previews of the terminals matching
            // it.
            return _proxy.Post<LicenseFiltrationTerminalsRequest, TerminalPreviewDtoCollection>(licenseFiltrationTerminalsRequest, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/license/previews"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/assignment
        /// </summary>
        public AssignedScopesResponse GetTerminalAssignedScopes(ObjectIdRequest terminalId)
        {
            // Single-terminal assignment query, the terminal counterpart of GetUnitAssignedScopes.
            return _proxy.Post<ObjectIdRequest, AssignedScopesResponse>(terminalId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/assignment"));

        }

        /// <summary>
        /// HTTP POST /terminals + /terminals/assignments
        /// </summary>
        public AssignedScopesResponse GetTerminalsAssignedScopes(ObjectIdsRequest terminalIds)
        {
            // Batch form of the terminal assignment query, taking an id list.
            return _proxy.Post<ObjectIdsRequest, AssignedScopesResponse>(terminalIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("terminals/assignments"));
        }

        /// <summary>
        /// HTTP POST /units + /getprofile
        /// </summary>
        public ScoutProfile GetTerminalProfile(ObjectIdRequest terminalId)
        {
            // Reads one profile, returned as TerminalProfileDto through the ScoutProfile alias.
            return _proxy.Post<ObjectIdRequest, ScoutProfile>(terminalId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("getprofile"));
        }

        public TerminalProfileDtoCollection GetTerminalProfiles(ObjectIdsRequest terminalIds)
        {
            // Same "profiles/batch" path as the parameterless GetTerminalProfiles, but as a POST
            // carrying an id list. UpdateTerminalProfiles uses the write-only form of that path.
            return _proxy.Post<ObjectIdsRequest, TerminalProfileDtoCollection>(terminalIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("profiles/batch"));
        }

        /// <summary>
        /// HTTP POST /terminals + /profiles/units
        /// </summary>
        public UnitProfileCollectionResponse GetTerminalProfilesByUnitIds(ObjectIdsRequest unitIds)
        {
            // Looks profiles up by unit ids rather than terminal ids and returns
            // UnitProfileCollectionResponse.
            return _proxy.Post<ObjectIdsRequest, UnitProfileCollectionResponse>(unitIds, ScoutHttpUriHelper.CreateReadOnlyMethodUri("profiles/units"));
        }

        /// <summary>
        /// HTTP GET /units + /types
        /// </summary>
        public UnitTypeDtoCollection GetUnitTypes()
        {
            // GET with no body, returning every unit type as UnitTypeDtoCollection.
            return _proxy.Get<UnitTypeDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("types"));
        }

        /// <summary>
        /// HTTP GET /units + /profiles/batch
        /// </summary>
        public TerminalProfileDtoCollection GetTerminalProfiles()
        {
            // GET with no body, so nothing narrows the result; the overload above restricts it to
            // given terminal ids.
            return _proxy.Get<TerminalProfileDtoCollection>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("profiles/batch"));
        }

        /// <summary>
        /// HTTP POST /unitnote + /unitnote/get
        /// </summary>
        public UnitNoteDtoCollection GetUnitNotes(ObjectIdRequest unitId)
        {
            // Goes through the notes proxy, so "/get" is resolved against the unit notes base URI,
            // not the units one.
            return _unitNotesProxy.Post<ObjectIdRequest, UnitNoteDtoCollection>(unitId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/get"));
        }

        /// <summary>
        /// HTTP POST /unitHistory + /unitHistory
        /// </summary>
        public UnitHistoryItemDtoCollection GetUnitHistory(ObjectIdRequest unitId)
        {
            // The history proxy's only call, posting the unit id to its "/" path.
            return _unitHistoryProxy.Post<ObjectIdRequest, UnitHistoryItemDtoCollection>(unitId, ScoutHttpUriHelper.CreateReadOnlyMethodUri("/"));
        }

        public ObjectIdResponse CreateUnit(ScoutUnit unit)
        {
            // Creation uses PUT and returns the new id, while UpdateUnit uses POST on the same
            // write-only "/" path.
            return _proxy.Put<ScoutUnit, ObjectIdResponse>(unit, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/"));
        }

        public ObjectOperationResponse UpdateUnit(ScoutUnit unit)
        {
            // The whole UnitDto is the body, and the outcome comes back as ObjectOperationResponse
            // rather than an id.
            return _proxy.Post<ScoutUnit, ObjectOperationResponse>(unit, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/"));
        }

        public ObjectOperationResponse DeleteUnit(ObjectIdRequest unitId)
        {
            // DELETE with a body carrying the id; DeleteUnits sends an id list to the "batch" path
            // instead.
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(unitId, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/"));
        }

        public ObjectOperationResponse DeleteUnits(ObjectIdsRequest unitIds)
        {
            // Batch delete of units by an id list.
            return _proxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(unitIds, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("batch"));
        }

        public ObjectOperationResponse AssignUnitScopes(ObjectScopesAssignment request)
        {
            // PUT to the write-only "assignment" path; the read-only path of the same name serves
            // GetUnitAssignedScopes with POST.
            return _proxy.Put<ObjectScopesAssignment, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("assignment"));
        }

        public ObjectIdResponse CreateTerminal(ScoutTerminal terminal)
        {
            // Single terminal creation via PUT, returning the new id like CreateUnit.
            return _proxy.Put<ScoutTerminal, ObjectIdResponse>(terminal, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals"));
        }

        public CreateTerminalsResponse CreateTerminals(CreateTerminalsRequest request)
        {
            // Bulk creation on "terminals/chunk"; the V2 route below takes the newer request type
            // and returns the same response type.
            return _proxy.Put<CreateTerminalsRequest, CreateTerminalsResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals/chunk"));
        }

        public CreateTerminalsResponse CreateTerminalsV2(CreateTerminalsRequestV2 request)
        {
            // Differs from CreateTerminals only in its request type and the "/v2" suffix.
            return _proxy.Put<CreateTerminalsRequestV2, CreateTerminalsResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals/chunk/v2"));
        }

        public ObjectOperationResponse UpdateTerminal(ScoutTerminal terminal)
        {
            // Terminal update via POST on the same write-only path that CreateTerminal uses with
            // PUT.
            return _proxy.Post<ScoutTerminal, ObjectOperationResponse>(terminal, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals"));
        }

        public ObjectOperationResponse SetTerminalFirmwareInformation(ScoutTerminalFirmwareInfo firmwareInfo)
        {
            // Sends TerminalFirmwareInfo, aliased as ScoutTerminalFirmwareInfo, by POST to the
            // terminal firmware path.
            return _proxy.Post<ScoutTerminalFirmwareInfo, ObjectOperationResponse>(firmwareInfo, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/terminals/firmware"));
        }

        public ObjectOperationResponse DeleteTerminal(ObjectIdRequest terminalId)
        {
            // Single terminal delete; the batch form below posts an id list to "terminals/batch".
            return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(terminalId, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals"));
        }

        public ObjectOperationResponse DeleteTerminals(ObjectIdsRequest terminalIds)
        {
            // Batch delete of terminals by an id list.
            return _proxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(terminalIds, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals/batch"));
        }

        public ObjectOperationResponse AssignTerminalScopes(ObjectScopesAssignment request)
        {
            // Terminal counterpart of AssignUnitScopes, sending the same ObjectScopesAssignment
            // type.
            return _proxy.Put<ObjectScopesAssignment, ObjectOperationResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminals/assignment"));
        }
        
        public ObjectOperationResponse UpdateTerminalProfile(ScoutProfile terminalProfile)
        {
            // Single profile update via PUT to "profiles"; UpdateTerminalProfiles sends a whole
            // collection to "profiles/batch".
            return _proxy.Put<ScoutProfile, ObjectOperationResponse>(terminalProfile, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("profiles"));
        }

        public UpdateTerminalsProfileResponse UpdateTerminalProfileFor(UpdateTerminalsProfileRequest request)
        {
            // Sends an UpdateTerminalsProfileRequest to "terminalsprofiles" and returns the
            // per-request UpdateTerminalsProfileResponse rather than a plain operation result.
            return _proxy.Put<UpdateTerminalsProfileRequest, UpdateTerminalsProfileResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminalsprofiles"));
        }

        public UpdateTerminalsProfileResponse UpdateTerminalsFiltrationFor(ApplyFilterSettingsRequest request)
        {
            // Shares its response type with UpdateTerminalProfileFor, but sends filter settings to
            // "terminalsfiltration".
            return _proxy.Put<ApplyFilterSettingsRequest, UpdateTerminalsProfileResponse>(request, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("terminalsfiltration"));
        }

        public ObjectOperationResponse UpdateTerminalProfiles(TerminalProfileDtoCollection terminalProfiles)
        {
            // Bulk profile update, sending the collection type that the profile serializers also
            // read for GetTerminalProfiles.
            return _proxy.Put<TerminalProfileDtoCollection, ObjectOperationResponse>(terminalProfiles, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("profiles/batch"));
        }

        /// <summary>
        /// HTTP POST /unitnote + /unitnote/create
        /// </summary>
        public UnitNoteDto CreateUnitNote(UnitNoteDto unitNote)
        {
            // Note creation is a POST whose reply is the UnitNoteDto itself, not an id.
            return _unitNotesProxy.Post<UnitNoteDto, UnitNoteDto>(unitNote, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/create"));
        }

        /// <summary>
        /// HTTP PUT /unitnote + /unitnote/update
        /// </summary>
        public ObjectOperationResponse UpdateUnitNote(UnitNoteDto unitNote)
        {
            // Note update is a PUT and returns only an operation result.
            return _unitNotesProxy.Put<UnitNoteDto, ObjectOperationResponse>(unitNote, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/update"));
        }

        /// <summary>
        /// HTTP DELETE /unitnote + /unitnote/delete
        /// </summary>
        public ObjectOperationResponse DeleteUnitNote(UnitNoteDto unitNote)
        {
            // The whole note DTO is sent as the DELETE body, not just its id.
            return _unitNotesProxy.Delete<UnitNoteDto, ObjectOperationResponse>(unitNote, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/delete"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminalconfigaccess
        /// </summary>
        public ObjectOperationResponse SaveTerminalConfigAccessProfiles(TerminalConfigAccessCollection terminalConfigAccessCollection)
        {
            // POSTs the config-access collection to the write-only terminal config access path.
            return _proxy.Post<TerminalConfigAccessCollection, ObjectOperationResponse>(terminalConfigAccessCollection, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/terminalconfigaccess"));
        }

        /// <summary>
        /// HTTP POST /terminals + /terminalautoupdatefirmware
        /// </summary>
        public ObjectOperationResponse SaveTerminalAutoUpdateFirmware(TerminalAutoUpdateFirmwareCollection terminalAutoUpdateFirmwareCollection)
        {
            // POSTs the auto-update firmware settings, whose collection type is registered with
            // the units serializers.
            return _proxy.Post<TerminalAutoUpdateFirmwareCollection, ObjectOperationResponse>(terminalAutoUpdateFirmwareCollection, ScoutHttpUriHelper.CreateWriteOnlyMethodUri("/terminalautoupdatefirmware"));
        }

    }
}

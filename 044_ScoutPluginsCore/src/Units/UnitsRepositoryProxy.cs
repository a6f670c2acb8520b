/*
 * Implements IUnitsRepository as a client-side proxy that runs no repository logic itself and
 * forwards each call to a remote handler through the injected ICommunicator. Each method follows
 * the same three steps: serialize the argument to a string with
 * CustomSerializer.Instance.SerializeBase64 and a matching writer, call Send with the handler name
 * and an operation name, and decode the returned string with DeserializeBase64 and a matching
 * reader. The reader and writer instances are created once per proxy and reused by every call. No
 * method catches exceptions, so failures from Send or from decoding reach the caller unchanged.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Terminals.Serialization;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.TerminalProfiles.Serialization;
using Scout.Plugins.Core.UnitHistories;
using Scout.Plugins.Core.UnitHistories.Serialization;
using Scout.Plugins.Core.Units.Serialization;
using Scout.Plugins.Core.UnitNotes;
using Scout.Plugins.Core.UnitNotes.Serialization;

namespace Scout.Plugins.Core.Units
{
    /// <summary>
    /// Each interface member maps to a single round trip through _communicator. The operation name
    /// passed to Send must match what the remote side dispatches on. The reader used on the
    /// response must understand the returned type, so the reader and writer in each method form a
    /// pair that has to stay consistent with the types named in the generic arguments.
    /// </summary>
    public class UnitsRepositoryProxy : IUnitsRepository
    {
        #region Constants:

        /// <summary>
        /// Passed as the first argument to every Send in this class, so it selects the remote
        /// handler for all operations at once. Changing it redirects every call together.
        /// </summary>
        private const string Handler = "UnitsRepository";

        #endregion


        #region Fields:

        /// <summary>
        /// Assigned only in the constructor after a null check, so every method can call Send on it
        /// without checking it again.
        /// </summary>
        private readonly ICommunicator _communicator;
        /// <summary>
        /// Decodes unit and terminal DTOs and their collections, plus a few unit-specific responses
        /// such as CreateTerminalsResponse and UnitsCountInfo. Counts, ids and plain operation
        /// results go through _objectRequestReader instead.
        /// </summary>
        private readonly UnitsReader _unitsReader = new UnitsReader();
        private readonly ScopesReader _scopesReader = new ScopesReader();
        /// <summary>
        /// Encodes the richer request bodies, such as UnitDto, TerminalDto, CreateTerminalsRequest
        /// and the license filtration requests. The generic id, chunk and guid requests go through
        /// _objectRequestWriter instead.
        /// </summary>
        private readonly UnitsWriter _unitsWriter = new UnitsWriter();
        private readonly UnitNoteWriter _unitNoteWriter = new UnitNoteWriter();
        private readonly UnitNoteReader _unitNoteReader = new UnitNoteReader();
        /// <summary>
        /// Shared by every method whose argument is one of the generic request shapes:
        /// ObjectIdRequest, ObjectIdsRequest, ObjectChunkRequest, ObjectRelatedChunkRequest or
        /// ObjectGuidRequest.
        /// </summary>
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();
        /// <summary>
        /// Decodes the shared response shapes ObjectCountResponse, ObjectIdsResponse,
        /// ObjectIdResponse and ObjectOperationResponse. That is why create, update and delete
        /// methods for several entity kinds all end with this reader.
        /// </summary>
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        private readonly UnitHistoryReader _unitHistoryReader = new UnitHistoryReader();
        private readonly TerminalProfilesWriter _terminalProfilesWriter = new TerminalProfilesWriter();
        private readonly TerminalProfilesReader _terminalProfilesReader = new TerminalProfilesReader();
        private readonly TerminalConfigurationReader _terminalConfigurationReader = new TerminalConfigurationReader();
        private readonly TerminalConfigurationWriter _terminalConfigurationWriter = new TerminalConfigurationWriter();
        private readonly ScopesWriter _scopesWriter = new ScopesWriter();
        /// <summary>
        /// Written with namespace-qualified type names, while most other serializers come in
        /// through using directives. They are used only by GetTerminalsSpamDays.
        /// </summary>
        private readonly TerminalSpams.Serialization.TerminalSpamWriter _terminalSpamWriter = new TerminalSpams.Serialization.TerminalSpamWriter();
        private readonly TerminalSpams.Serialization.TerminalSpamReader _terminalSpamReader = new TerminalSpams.Serialization.TerminalSpamReader();

        

        #endregion

        #region Constructor:

        /// <summary>
        /// The proxy owns no connection state beyond this reference, and every reader and writer is
        /// ready from field initialization. Once constructed, any method can be called in any
        /// order.
        /// </summary>
        public UnitsRepositoryProxy(ICommunicator communicator)
        {
            // Rejecting null here means a misconfigured proxy fails at construction time.
            // Otherwise it would fail with a NullReferenceException on the first remote call.
            if (communicator == null)
                throw new ArgumentNullException("communicator");
            _communicator = communicator;
        }

        #endregion

        #region Implementation of IUnitsRepository: General operations



        /// <summary>
        /// Takes no argument, so it skips serialization and sends String.Empty as the payload. Only
        /// the response string goes through the serializer.
        /// </summary>
        public ObjectCountResponse GetAllUnitsCount()
        {
            // Some parameterless methods below call a two-argument Send overload and others pass
            // String.Empty explicitly. Keep the form each method already uses when editing it,
            // because the shown code does not establish that the two forms behave the same.
            string result = _communicator.Send(Handler, "GetAllUnitsCount", String.Empty);
            return (CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result));
        }

        /// <summary>
        /// Returns ids rather than full DTOs, so the response is decoded with _objectRequestReader
        /// and not _unitsReader.
        /// </summary>
        public ObjectIdsResponse GetAllUnitsIds()
        {
            string result = _communicator.Send(Handler, "GetAllUnitsIds", String.Empty);

            return (CustomSerializer.Instance.DeserializeBase64<ObjectIdsResponse>(_objectRequestReader, result));
        }
        #endregion

        #region Implementation of IUnitsRepository: Terminals

        /// <summary>
        /// A parameterless preview query: empty payload in, collection decoded by _unitsReader out.
        /// </summary>
        public TerminalPreviewDtoCollection GetTerminalPreviews()
        {
            string result = _communicator.Send(Handler, "GetTerminalPreviews", String.Empty);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalPreviewDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Same shape as GetTerminalPreviews. It differs only in the operation name, so any
        /// filtering by license happens on the remote side and not here.
        /// </summary>
        public TerminalPreviewDtoCollection GetLicensedTerminalPreviews()
        {
            var result = _communicator.Send(Handler, "GetLicensedTerminalPreviews", String.Empty);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalPreviewDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// The protocol is identified by a guid, so the request is an ObjectGuidRequest written by
        /// _objectRequestWriter. The result is a full preview collection decoded by _unitsReader.
        /// </summary>
        public TerminalPreviewDtoCollection GetProtocolAvailableTerminals(ObjectGuidRequest protocolId)
        {
            // Serialization happens before Send. If the writer throws on the argument, no request
            // is sent.
            string requestString = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(_objectRequestWriter, protocolId);

            string result = _communicator.Send(Handler, "GetProtocolAvailableTerminals", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalPreviewDtoCollection>(_unitsReader, result));
        }

        public DeviceIdsCollection GetProtocolAvailableTerminalIds(ObjectGuidRequest protocolId)
        {
            //not implemented here
            return null;
        }

        /// <summary>
        /// A request type specific to units is encoded by _unitsWriter, unlike the generic id
        /// requests. The response reuses the preview collection type and _unitsReader.
        /// </summary>
        public TerminalPreviewDtoCollection GetLicenseAssignableTerminals(LicenseFiltrationTerminalsRequest licenseFiltrationTerminalsRequest)
        {
            string requestString = CustomSerializer.Instance.SerializeBase64<LicenseFiltrationTerminalsRequest>(_unitsWriter, licenseFiltrationTerminalsRequest);

            var result = _communicator.Send(Handler, "GetLicenseAssignableTerminals", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalPreviewDtoCollection>(_unitsReader, result));
        }


        #endregion

        #region Implementation of IUnitsRepository: Units

        //Units:

        public ScopeUnitsDtoCollection GetScopeUnitIds(ObjectIdRequest scopeId)
        {
            // Encodes the scope id with the generic writer. The response is a unit-specific
            // collection, so it is decoded with _unitsReader. This request/response pairing
            // repeats throughout the units region.
            var scopeIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, scopeId);

            var result = _communicator.Send(Handler, "GetScopeUnitIds", scopeIdString);

            return (CustomSerializer.Instance.DeserializeBase64<ScopeUnitsDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Worked trace: a caller passes an ObjectIdRequest. _objectRequestWriter turns it into a
        /// string, Send is called with ("UnitsRepository", "GetUnit", that string), and the
        /// returned string is decoded by _unitsReader into a single UnitDto. Nothing is cached, so
        /// each call is a fresh round trip.
        /// </summary>
        public UnitDto GetUnit(ObjectIdRequest request)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, request);

            string result = _communicator.Send(Handler, "GetUnit", requestString);

            return CustomSerializer.Instance.DeserializeBase64<UnitDto>(_unitsReader, result);
        }

        /// <summary>
        /// ObjectChunkRequest carries the paging information for the remote side. This method only
        /// serializes it and passes it through, so any chunk boundaries are interpreted remotely.
        /// </summary>
        public UnitDtoCollection GetAllUnits(ObjectChunkRequest request)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<ObjectChunkRequest>(_objectRequestWriter, request);

            string result = _communicator.Send(Handler, "GetAllUnits", requestString);

            return CustomSerializer.Instance.DeserializeBase64<UnitDtoCollection>(_unitsReader, result);
        }

        /// <summary>
        /// Paired with GetUnpluggedUnits. The count call takes a plain ObjectIdRequest, while the
        /// chunked fetch takes an ObjectRelatedChunkRequest that carries the same related id plus
        /// paging.
        /// </summary>
        public ObjectCountResponse GetUnpluggedUnitsCount(ObjectIdRequest companyId)
        {
            var companyIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, companyId);

            var result = _communicator.Send(Handler, "GetUnpluggedUnitsCount", companyIdString);

            return CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// The related id and the paging travel together in one ObjectRelatedChunkRequest encoded
        /// by _objectRequestWriter, and the page comes back as a UnitDtoCollection.
        /// </summary>
        public UnitDtoCollection GetUnpluggedUnits(ObjectRelatedChunkRequest requestWithCompanyId)
        {
            var companyIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, requestWithCompanyId);

            var result = _communicator.Send(Handler, "GetUnpluggedUnits", companyIdString);

            return CustomSerializer.Instance.DeserializeBase64<UnitDtoCollection>(_unitsReader, result);
        }

        /// <summary>
        /// Count methods in this class decode with _objectRequestReader because ObjectCountResponse
        /// is a shared type. Using _unitsReader here would pair the wrong reader with the type.
        /// </summary>
        public ObjectCountResponse GetScopeUnitsCount(ObjectIdRequest scopeId)
        {
            var scopeIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, scopeId);

            var result = _communicator.Send(Handler, "GetScopeUnitsCount", scopeIdString);

            return CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Although the parameter is a scope id, the result is a unit-to-scopes preview collection,
        /// so the response goes through _unitsReader.
        /// </summary>
        public UnitScopesPreviewDtoCollection GetUnitScopesPreviews(ObjectIdRequest scopeId)
        {
            var scopeIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, scopeId);

            var result = _communicator.Send(Handler, "GetUnitScopesPreviews", scopeIdString);

            return (CustomSerializer.Instance.DeserializeBase64<UnitScopesPreviewDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Like GetUnitScopesPreviews, but the argument is a LicenseFiltrationUnitsRequest. That
        /// type needs _unitsWriter, not the generic writer, even though the local variable is still
        /// named scopeIdString.
        /// </summary>
        public UnitScopesPreviewDtoCollection GetLicensingUnitScopesPreviews(LicenseFiltrationUnitsRequest request)
        {
            var scopeIdString = CustomSerializer.Instance.SerializeBase64<LicenseFiltrationUnitsRequest>(_unitsWriter, request);

            var result = _communicator.Send(Handler, "GetLicensingUnitScopesPreviews", scopeIdString);

            return (CustomSerializer.Instance.DeserializeBase64<UnitScopesPreviewDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Sends a batch of ids in one request, so any number of previews comes back in a single
        /// round trip rather than one call per unit.
        /// </summary>
        public UnitPreviewDtoCollection GetUnitPreviews(ObjectIdsRequest unitIds)
        {
            var unitIdsString = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, unitIds);

            var result = _communicator.Send(Handler, "GetUnitPreviews", unitIdsString);

            return (CustomSerializer.Instance.DeserializeBase64<UnitPreviewDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Scope-filtered paging. It mirrors GetScopeUnitsCount, which a caller can use first to
        /// size the pages requested here.
        /// </summary>
        public UnitDtoCollection GetScopeUnits(ObjectRelatedChunkRequest scopeId)
        {
            var scopeIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, scopeId);

            var result = _communicator.Send(Handler, "GetScopeUnits", scopeIdString);
            return (CustomSerializer.Instance.DeserializeBase64<UnitDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Position-based counterpart of the scope count. Same writer and reader pairing, different
        /// operation name.
        /// </summary>
        public ObjectCountResponse GetPositionUnitsCount(ObjectIdRequest positionId)
        {
            var positionIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, positionId);

            var result = _communicator.Send(Handler, "GetPositionUnitsCount", positionIdString);

            return CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Position-based page of units. It uses the same related-chunk request and
        /// UnitDtoCollection response as GetScopeUnits.
        /// </summary>
        public UnitDtoCollection GetPositionUnits(ObjectRelatedChunkRequest positionId)
        {
            var positionIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, positionId);

            var result = _communicator.Send(Handler, "GetPositionUnits", positionIdString);
            return (CustomSerializer.Instance.DeserializeBase64<UnitDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Account-based count. It follows the same count pattern as the scope and position
        /// variants.
        /// </summary>
        public ObjectCountResponse GetAccountUnitsCount(ObjectIdRequest accountId)
        {
            var accountIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, accountId);

            var result = _communicator.Send(Handler, "GetAccountUnitsCount", accountIdString);

            return CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Account-based page of units. It has the same shape as the scope and position variants,
        /// so adding another filter means copying this pattern with a new operation name.
        /// </summary>
        public UnitDtoCollection GetAccountUnits(ObjectRelatedChunkRequest accountId)
        {
            var accountIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, accountId);

            var result = _communicator.Send(Handler, "GetAccountUnits", accountIdString);
            return (CustomSerializer.Instance.DeserializeBase64<UnitDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Takes unit ids and returns a devices collection decoded by _unitsReader. The response
        /// type differs from the UnitDtoCollection that GetUnits returns for the same kind of
        /// input.
        /// </summary>
        public UnitsDevicesCollectionDto GetUnitsDevices(ObjectIdsRequest unitsIds)
        {
            var unitsIdsString = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, unitsIds);

            var result = _communicator.Send(Handler, "GetUnitsDevices", unitsIdsString);

            return (CustomSerializer.Instance.DeserializeBase64<UnitsDevicesCollectionDto>(_unitsReader, result));
        }

        /// <summary>
        /// Batch fetch of full units by id. The local variable name refers to devices, but it holds
        /// the serialized unit ids.
        /// </summary>
        public UnitDtoCollection GetUnits(ObjectIdsRequest unitIds)
        {
            var deviceIdsString = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, unitIds);

            var result = _communicator.Send(Handler, "GetUnits", deviceIdsString);

            return (CustomSerializer.Instance.DeserializeBase64<UnitDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// The report is identified by a guid, and only ids come back. That is why an
        /// ObjectGuidRequest is written and an ObjectIdsResponse is read with the shared reader.
        /// </summary>
        public ObjectIdsResponse GetUnitsLicensedForReport(ObjectGuidRequest reportId)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(_objectRequestWriter, reportId);

            var result = _communicator.Send(Handler, "GetUnitsLicensedForReport", request);

            return (CustomSerializer.Instance.DeserializeBase64<ObjectIdsResponse>(_objectRequestReader, result));
        }

        /// <summary>
        /// The full UnitDto is encoded by _unitsWriter. The remote side answers with an
        /// ObjectIdResponse, so the caller gets the new id back rather than the stored unit.
        /// </summary>
        public ObjectIdResponse CreateUnit(UnitDto unit)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<UnitDto>(_unitsWriter, unit);

            var result = _communicator.Send(Handler, "CreateUnit", requestString);

            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Sends the whole UnitDto and returns only an operation result. The caller has to re-read
        /// the unit with GetUnit to see the stored state.
        /// </summary>
        public ObjectOperationResponse UpdateUnit(UnitDto unit)
        {
            var targetUnit = CustomSerializer.Instance.SerializeBase64<UnitDto>(_unitsWriter, unit);
            var result = _communicator.Send(Handler, "UpdateUnit", targetUnit);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Single delete by id. The ObjectOperationResponse is returned as is, so the caller has to
        /// inspect it to find out whether the deletion happened.
        /// </summary>
        public ObjectOperationResponse DeleteUnit(ObjectIdRequest unitId)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, unitId);

            var result = _communicator.Send(Handler, "DeleteUnit", request);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Batch variant of DeleteUnit. All ids travel in one request and one
        /// ObjectOperationResponse comes back for the whole set.
        /// </summary>
        public ObjectOperationResponse DeleteUnits(ObjectIdsRequest unitIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, unitIds);

            var result = _communicator.Send(Handler, "DeleteUnits", request);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Scope assignment data is decoded by _scopesReader, not by _unitsReader, because
        /// AssignedScopesResponse comes from the scopes serialization namespace.
        /// </summary>
        public AssignedScopesResponse GetUnitAssignedScopes(ObjectIdRequest unitId)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, unitId);

            var result = _communicator.Send(Handler, "GetUnitAssignedScopes", request);

            return CustomSerializer.Instance.DeserializeBase64<AssignedScopesResponse>(_scopesReader, result);
        }

        /// <summary>
        /// Batch form of GetUnitAssignedScopes. It has the same response type, and the request is
        /// built from many ids instead of one.
        /// </summary>
        public AssignedScopesResponse GetUnitsAssignedScopes(ObjectIdsRequest unitIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, unitIds);

            var result = _communicator.Send(Handler, "GetUnitsAssignedScopes", request);

            return CustomSerializer.Instance.DeserializeBase64<AssignedScopesResponse>(_scopesReader, result);
        }

        /// <summary>
        /// The assignment is encoded with _scopesWriter, while the plain operation result is
        /// decoded with _objectRequestReader. The two sides of this call use serializers from
        /// different namespaces.
        /// </summary>
        public ObjectOperationResponse AssignUnitScopes(ObjectScopesAssignment request)
        {
            var serializedRequest = CustomSerializer.Instance.SerializeBase64<ObjectScopesAssignment>(_scopesWriter, request);

            var result = _communicator.Send(Handler, "AssignUnitScopes", serializedRequest);

            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        /// <summary>
        /// Uses the two-argument Send overload with no payload at all. The local named request
        /// actually holds the response string.
        /// </summary>
        public UnitsCountInfo GetAvailableScopesUnitsCountInfo()
        {
            // Only the operation name distinguishes this call from the two that follow. All three
            // use the payload-free Send and _unitsReader, and differ in the response type.
            var request = _communicator.Send(Handler, "GetAvailableScopesUnitsCountInfo");
            return CustomSerializer.Instance.DeserializeBase64<UnitsCountInfo>(_unitsReader, request);
        }

        public ScopesUnitsCountCollectionDto GetAvailableScopesUnitsCount()
        {
            var request = _communicator.Send(Handler, "GetAvailableScopesUnitsCount");
            return CustomSerializer.Instance.DeserializeBase64<ScopesUnitsCountCollectionDto>(_unitsReader, request);
        }

        public ScopeUnitIdsResponse GetAvailableScopesUnitsIds()
        {
            var request = _communicator.Send(Handler, "GetAvailableScopesUnitsIds");
            return CustomSerializer.Instance.DeserializeBase64<ScopeUnitIdsResponse>(_unitsReader, request);
        }



        #endregion

        #region Implementation of IUnitsRepository: Unit Types

        /// <summary>
        /// A single parameterless lookup. The serialized response is decoded by _unitsReader into
        /// the unit type collection.
        /// </summary>
        public UnitTypeDtoCollection GetUnitTypes()
        {
            string serializedResponse = _communicator.Send(Handler, "GetUnitTypes");
            return CustomSerializer.Instance.DeserializeBase64<UnitTypeDtoCollection>(_unitsReader, serializedResponse);
        }

        #endregion

        #region Implementation of IUnitsRepository: Unit Notes

        /// <summary>
        /// The request goes through the generic writer, and the notes come back through the
        /// note-specific reader.
        /// </summary>
        public UnitNoteDtoCollection GetUnitNotes(ObjectIdRequest unitId)
        {
            string serializedRequest = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, unitId);
            string serializedResponse = _communicator.Send(Handler, "GetUnitNotes", serializedRequest);
            return CustomSerializer.Instance.DeserializeBase64<UnitNoteDtoCollection>(_unitNoteReader, serializedResponse);
        }

        /// <summary>
        /// Unlike CreateUnit, which returns only an id, this returns a full UnitNoteDto decoded by
        /// _unitNoteReader, so the caller receives the note as the remote side produced it.
        /// </summary>
        public UnitNoteDto CreateUnitNote(UnitNoteDto unitNote)
        {
            string serializedRequest = CustomSerializer.Instance.SerializeBase64<UnitNoteDto>(_unitNoteWriter, unitNote);
            string serializedResponse = _communicator.Send(Handler, "CreateUnitNote", serializedRequest);
            return CustomSerializer.Instance.DeserializeBase64<UnitNoteDto>(_unitNoteReader, serializedResponse);
        }

        /// <summary>
        /// Update and delete of notes both send the whole UnitNoteDto through _unitNoteWriter. Only
        /// the operation name tells the two apart on the wire.
        /// </summary>
        public ObjectOperationResponse UpdateUnitNote(UnitNoteDto unitNote)
        {
            string serializedRequest = CustomSerializer.Instance.SerializeBase64<UnitNoteDto>(_unitNoteWriter, unitNote);
            string serializedResponse = _communicator.Send(Handler, "UpdateUnitNote", serializedRequest);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, serializedResponse);
        }

        /// <summary>
        /// The delete takes the full note rather than an id, so whatever the remote side needs to
        /// identify the note must already be set on the DTO passed in.
        /// </summary>
        public ObjectOperationResponse DeleteUnitNote(UnitNoteDto unitNote)
        {
            string serializedRequest = CustomSerializer.Instance.SerializeBase64<UnitNoteDto>(_unitNoteWriter, unitNote);
            string serializedResponse = _communicator.Send(Handler, "DeleteUnitNote", serializedRequest);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, serializedResponse);
        }

        #endregion

        #region Terminals

        //General operations:
        public ObjectCountResponse GetAllTerminalsCount()
        {
            // A parameterless count using the two-argument Send. The shared count type is decoded
            // with _objectRequestReader.
            string result = _communicator.Send(Handler, "GetAllTerminalsCount");
            return (CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result));
        }

        /// <summary>
        /// TerminalInfoRequest and TerminalInfo belong to the configuration serializers. This is
        /// the only method that uses _terminalConfigurationWriter and _terminalConfigurationReader.
        /// </summary>
        public TerminalInfo GetTerminalInfo(TerminalInfoRequest deviceId)
        {
            string requestString = CustomSerializer.Instance.SerializeBase64<TerminalInfoRequest>(_terminalConfigurationWriter, deviceId);
            string result = _communicator.Send(Handler, "GetTerminalInfo", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalInfo>(_terminalConfigurationReader, result));
        }

        /// <summary>
        /// Single-terminal fetch. It has the same shape as GetUnit, but returns a TerminalDto
        /// decoded by _unitsReader.
        /// </summary>
        public TerminalDto GetTerminal(ObjectIdRequest request)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, request);
            string result = _communicator.Send(Handler, "GetTerminal", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalDto>(_unitsReader, result));
        }

        /// <summary>
        /// Chunked fetch of all terminals. The paging in ObjectChunkRequest is interpreted
        /// remotely.
        /// </summary>
        public TerminalDtoCollection GetAllTerminals(ObjectChunkRequest request)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<ObjectChunkRequest>(_objectRequestWriter, request);
            string result = _communicator.Send(Handler, "GetAllTerminals", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalDtoCollection>(_unitsReader, result));
        }

        /// <summary>
        /// Same request and response types as GetAllTerminals. Only the operation name differs, so
        /// any difference in content is decided by the remote side.
        /// </summary>
        public TerminalDtoCollection GetAllTerminalsForConfigurator(ObjectChunkRequest request)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<ObjectChunkRequest>(_objectRequestWriter, request);
            string result = _communicator.Send(Handler, "GetAllTerminalsForConfigurator", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalDtoCollection>(_unitsReader, result));
        }

        //Scope specific operations:

        public ObjectCountResponse GetScopeTerminalsCount(ObjectIdRequest scopeId)
        {
            // Scope-filtered terminal count. It follows the same count pattern as the unit
            // methods.
            var scopeIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, scopeId);
            var result = _communicator.Send(Handler, "GetScopeTerminalsCount", scopeIdString);
            return (CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result));
        }

        /// <summary>
        /// The only call that uses the spam serializers, for both the request and the response.
        /// Mixing in any other reader here would decode the wrong format.
        /// </summary>
        public TerminalSpams.TerminalSpamDaysResponse GetTerminalsSpamDays(TerminalSpams.TerminalSpamDaysRequest request)
        {
            var requestString = CustomSerializer.Instance.SerializeBase64<TerminalSpams.TerminalSpamDaysRequest>(_terminalSpamWriter, request);
            var result = _communicator.Send(Handler, "GetTerminalsSpamDays", requestString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalSpams.TerminalSpamDaysResponse>(_terminalSpamReader, result));
        }

        public TerminalDtoCollection GetScopeTerminals(ObjectRelatedChunkRequest requestWithScopeId)
        {
            // Scope id and paging travel together in one related-chunk request. The page comes
            // back as a TerminalDtoCollection.
            var requestWithScopeIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, requestWithScopeId);
            var result = _communicator.Send(Handler, "GetScopeTerminals", requestWithScopeIdString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalDtoCollection>(_unitsReader, result));
        }

        //Position specific operations:

        public ObjectCountResponse GetPositionTerminalsCount(ObjectIdRequest positionId)
        {
            // Position-filtered terminal count, paired with GetPositionTerminals.
            var positionIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, positionId);
            var result = _communicator.Send(Handler, "GetPositionTerminalsCount", positionIdString);
            return (CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result));
        }

        public TerminalDtoCollection GetPositionTerminals(ObjectRelatedChunkRequest requestPositionId)
        {
            // Position-filtered page of terminals. It has the same shape as the scope variant.
            var requestPositionIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, requestPositionId);
            var result = _communicator.Send(Handler, "GetPositionTerminals", requestPositionIdString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalDtoCollection>(_unitsReader, result));
        }

        //Account specific operations:

        public ObjectCountResponse GetAccountTerminalsCount(ObjectIdRequest accountId)
        {
            // Account-filtered terminal count, paired with GetAccountTerminals.
            var accountIdString = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, accountId);
            var result = _communicator.Send(Handler, "GetAccountTerminalsCount", accountIdString);
            return (CustomSerializer.Instance.DeserializeBase64<ObjectCountResponse>(_objectRequestReader, result));
        }

        public TerminalDtoCollection GetAccountTerminals(ObjectRelatedChunkRequest requestAccountId)
        {
            // Account-filtered page of terminals. It has the same shape as the scope and position
            // variants.
            var requestAccountIdString = CustomSerializer.Instance.SerializeBase64<ObjectRelatedChunkRequest>(_objectRequestWriter, requestAccountId);
            var result = _communicator.Send(Handler, "GetAccountTerminals", requestAccountIdString);
            return (CustomSerializer.Instance.DeserializeBase64<TerminalDtoCollection>(_unitsReader, result));
        }

        //Operations with single terminals:
        public ObjectIdResponse CreateTerminal(TerminalDto terminal)
        {
            // The terminal DTO is encoded by _unitsWriter, and only the new id comes back through
            // the shared reader.
            var requestString = CustomSerializer.Instance.SerializeBase64<TerminalDto>(_unitsWriter, terminal);
            var result = _communicator.Send(Handler, "CreateTerminal", requestString);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, result);
        }

        public CreateTerminalsResponse CreateTerminals(CreateTerminalsRequest request)
        {
            // The batch create sends one CreateTerminalsRequest. Its response is a unit-specific
            // type, so it is decoded with _unitsReader, unlike the ObjectIdResponse returned by
            // CreateTerminal.
            var requestString = CustomSerializer.Instance.SerializeBase64<CreateTerminalsRequest>(_unitsWriter, request);
            var result = _communicator.Send(Handler, "CreateTerminals", requestString);
            return CustomSerializer.Instance.DeserializeBase64<CreateTerminalsResponse>(_unitsReader, result);
        }

        public CreateTerminalsResponse CreateTerminalsV2(CreateTerminalsRequestV2 request)
        {
            // Sends the V2 request under its own operation name but decodes the same
            // CreateTerminalsResponse type as CreateTerminals. Both versions share one response
            // contract.
            var requestString = CustomSerializer.Instance.SerializeBase64<CreateTerminalsRequestV2>(_unitsWriter, request);
            var result = _communicator.Send(Handler, "CreateTerminalsV2", requestString);
            return CustomSerializer.Instance.DeserializeBase64<CreateTerminalsResponse>(_unitsReader, result);
        }

        public ObjectOperationResponse UpdateTerminal(TerminalDto terminal)
        {
            // Sends the full terminal and returns only the operation result. The caller has to
            // fetch the terminal again with GetTerminal to read the stored state.
            var serializedTerminal = CustomSerializer.Instance.SerializeBase64<TerminalDto>(_unitsWriter, terminal);
            var result = _communicator.Send(Handler, "UpdateTerminal", serializedTerminal);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        public ObjectOperationResponse DeleteTerminal(ObjectIdRequest terminalId)
        {
            // Single terminal delete by id. The result has to be inspected by the caller.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, terminalId);
            var result = _communicator.Send(Handler, "DeleteTerminal", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        //Operations with multiple terminal instances:
        public ObjectOperationResponse DeleteTerminals(ObjectIdsRequest terminalId)
        {
            // Batch delete of terminals by id, in one round trip that returns one operation
            // result.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, terminalId);
            var result = _communicator.Send(Handler, "DeleteTerminals", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        #endregion

        #region Scope Assignment

        //Terminal Scope Assignment:

        public AssignedScopesResponse GetTerminalAssignedScopes(ObjectIdRequest terminalId)
        {
            // Mirrors GetUnitAssignedScopes for terminals: generic writer in, _scopesReader out.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, terminalId);
            var result = _communicator.Send(Handler, "GetTerminalAssignedScopes", request);
            return CustomSerializer.Instance.DeserializeBase64<AssignedScopesResponse>(_scopesReader, result);
        }

        public AssignedScopesResponse GetTerminalsAssignedScopes(ObjectIdsRequest terminalIds)
        {
            // Batch form of GetTerminalAssignedScopes.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, terminalIds);
            var result = _communicator.Send(Handler, "GetTerminalsAssignedScopes", request);
            return CustomSerializer.Instance.DeserializeBase64<AssignedScopesResponse>(_scopesReader, result);
        }

        public ObjectOperationResponse AssignTerminalScopes(ObjectScopesAssignment request)
        {
            // Uses the same ObjectScopesAssignment type and _scopesWriter as AssignUnitScopes.
            // Only the operation name routes it to terminals rather than units.
            var serializedRequest = CustomSerializer.Instance.SerializeBase64<ObjectScopesAssignment>(_scopesWriter, request);
            var result = _communicator.Send(Handler, "AssignTerminalScopes", serializedRequest);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        #endregion

        #region UnitHistoryItem

        public UnitHistoryItemDtoCollection GetUnitHistory(ObjectIdRequest unitId)
        {
            // History items have their own reader. The request is still a generic id request
            // written by _objectRequestWriter.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, unitId);
            var result = _communicator.Send(Handler, "GetUnitHistory", request);
            return CustomSerializer.Instance.DeserializeBase64<UnitHistoryItemDtoCollection>(_unitHistoryReader, result);
        }

        #endregion

        #region TerminalProfile

        public TerminalProfileDtoCollection GetTerminalProfiles()
        {
            // The parameterless overload uses the payload-free Send. The overload below that takes
            // ids sends a different operation name.
            var result = _communicator.Send(Handler, "GetTerminalProfiles");
            return CustomSerializer.Instance.DeserializeBase64<TerminalProfileDtoCollection>(_terminalProfilesReader, result);
        }

        public TerminalProfileDto GetTerminalProfile(ObjectIdRequest terminalId)
        {
            // Although the parameter is named terminalId, it is just an ObjectIdRequest passed
            // through. Its meaning is decided remotely.
            var request = CustomSerializer.Instance.SerializeBase64<ObjectIdRequest>(_objectRequestWriter, terminalId);
            var result = _communicator.Send(Handler, "GetTerminalProfile", request);
            return CustomSerializer.Instance.DeserializeBase64<TerminalProfileDto>(_terminalProfilesReader, result);
        }

        public ObjectOperationResponse UpdateTerminalProfile(TerminalProfileDto terminalProfile)
        {
            // Profiles are written with _terminalProfilesWriter, and the plain operation result is
            // read back with the shared reader.
            var serializedObjectToSend = CustomSerializer.Instance.SerializeBase64<TerminalProfileDto>(_terminalProfilesWriter, terminalProfile);
            var result = _communicator.Send(Handler, "UpdateTerminalProfile", serializedObjectToSend);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        public TerminalProfileDtoCollection GetTerminalProfiles(ObjectIdsRequest request)
        {
            var serializedIdRequest = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, request);
            // The wire name differs from the C# method name so that the two GetTerminalProfiles
            // overloads reach different remote operations. Renaming it to match the method would
            // route this call to the parameterless one.
            var result = _communicator.Send(Handler, "GetTerminalProfilesWithId", serializedIdRequest);
            return CustomSerializer.Instance.DeserializeBase64<TerminalProfileDtoCollection>(_terminalProfilesReader, result);
        }

        public UnitProfileCollectionResponse GetTerminalProfilesByUnitIds(ObjectIdsRequest request)
        {
            // Takes unit ids and returns a profile collection keyed per unit, decoded by
            // _terminalProfilesReader.
            var serializedIdRequest = CustomSerializer.Instance.SerializeBase64<ObjectIdsRequest>(_objectRequestWriter, request);
            var result = _communicator.Send(Handler, "GetTerminalProfilesByUnitIds", serializedIdRequest);
            return CustomSerializer.Instance.DeserializeBase64<UnitProfileCollectionResponse>(_terminalProfilesReader, result);
        }

        public ObjectOperationResponse UpdateTerminalProfiles(TerminalProfileDtoCollection terminalProfiles)
        {
            // Batch form of UpdateTerminalProfile. The whole collection is sent in one request and
            // one operation result comes back.
            var serializedObjectToSend = CustomSerializer.Instance.SerializeBase64<TerminalProfileDtoCollection>(_terminalProfilesWriter, terminalProfiles);
            var result = _communicator.Send(Handler, "UpdateTerminalProfiles", serializedObjectToSend);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        public UpdateTerminalsProfileResponse UpdateTerminalProfileFor(UpdateTerminalsProfileRequest response)
        {
            // The argument is the request object even though the parameter is named response. It
            // is encoded by _terminalProfilesWriter, and the reply is decoded by
            // _terminalProfilesReader.
            var serializedObjectToSend = CustomSerializer.Instance.SerializeBase64<UpdateTerminalsProfileRequest>(_terminalProfilesWriter, response);
            var result = _communicator.Send(Handler, "UpdateTerminalProfileFor", serializedObjectToSend);
            return CustomSerializer.Instance.DeserializeBase64<UpdateTerminalsProfileResponse>(_terminalProfilesReader, result);
        }

        public UpdateTerminalsProfileResponse UpdateTerminalsFiltrationFor(ApplyFilterSettingsRequest request)
        {
            // Returns the same UpdateTerminalsProfileResponse type as UpdateTerminalProfileFor,
            // but sends an ApplyFilterSettingsRequest under its own operation name.
            var serializedObjectToSend = CustomSerializer.Instance.SerializeBase64<ApplyFilterSettingsRequest>(_terminalProfilesWriter, request);
            var result = _communicator.Send(Handler, "UpdateTerminalsFiltrationFor", serializedObjectToSend);
            return CustomSerializer.Instance.DeserializeBase64<UpdateTerminalsProfileResponse>(_terminalProfilesReader, result);
        }


        #endregion

        #region TerminalConfigAccess

        public ObjectOperationResponse SaveTerminalConfigAccessProfiles(TerminalConfigAccessCollection terminalConfigAccessCollection)
        {
            // The access collection is encoded by _unitsWriter rather than by a profile writer.
            // The plain operation result comes back through the shared reader.
            var serializedObjectToSend = CustomSerializer.Instance.SerializeBase64<TerminalConfigAccessCollection>(_unitsWriter, terminalConfigAccessCollection);
            var result = _communicator.Send(Handler, "SaveTerminalConfigAccessProfiles", serializedObjectToSend);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }

        #endregion

        public ObjectOperationResponse SaveTerminalAutoUpdateFirmware(TerminalAutoUpdateFirmwareCollection terminalAutoUpdateFirmwareCollection)
        {
            // Same pattern as SaveTerminalConfigAccessProfiles: the collection is encoded by
            // _unitsWriter and the result is decoded as an ObjectOperationResponse.
            var serializedObjectToSend = CustomSerializer.Instance.SerializeBase64<TerminalAutoUpdateFirmwareCollection>(_unitsWriter, terminalAutoUpdateFirmwareCollection);
            var result = _communicator.Send(Handler, "SaveTerminalAutoUpdateFirmware", serializedObjectToSend);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, result);
        }
    }
}

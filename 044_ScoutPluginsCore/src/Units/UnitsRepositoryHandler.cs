/*
 * Exposes an IUnitsRepository over the communicator message channel. Handle picks a private method
 * by the message's method name. That method decodes the argument string into a request object,
 * calls the matching repository method, and encodes the result as a Base64 string for the reply.
 * Each payload type is decoded or encoded with the reader or writer from its own serialization
 * family, all built once as fields and reused for every message. The handler keeps no other state,
 * so messages need no particular order, and an unrecognised method name yields null.
 */
namespace Scout.Plugins.Core.Units
{
	using System;

	using Scout.Infrastructure.Net.Communication;
	using Scout.Infrastructure.Serialization;

	/// <summary>
	/// Holds no business rules of its own beyond the constructor's null check. Checks on ids,
	/// chunks, scopes and profiles are left to the repository and the serializers. Adding an
	/// operation here means adding a switch case, a private method, and the right reader and writer
	/// pair.
	/// </summary>
	public class UnitsRepositoryHandler : ICommunicatorMessageHandler
	{
		#region Private members.
		/// <summary>
		/// Target of every private method below. It is assigned once in the constructor and is
		/// never null afterwards, because the constructor rejects null.
		/// </summary>
		private readonly IUnitsRepository _unitsRepository;
		/// <summary>
		/// Public constant name for this handler. As a const, its value is baked into any other
		/// assembly that reads it at compile time, so changing it also means rebuilding those
		/// assemblies.
		/// </summary>
		public const string HandlerName = "UnitsRepository";

		/// <summary>
		/// Reader and writer for the units family. Besides unit DTOs they handle terminal DTOs,
		/// terminal preview and device-id collections, license filtration requests, and the
		/// create-terminals requests and response.
		/// </summary>
		private readonly Serialization.UnitsReader _unitsReader = new Serialization.UnitsReader();
		private readonly Serialization.UnitsWriter _unitsWriter = new Serialization.UnitsWriter();

		/// <summary>
		/// Used only by the unit note methods. The reader decodes incoming notes for create, update
		/// and delete; the writer encodes note collections and the created note.
		/// </summary>
		private readonly Plugins.Core.UnitNotes.Serialization.UnitNoteWriter _unitNoteWriter = new Plugins.Core.UnitNotes.Serialization.UnitNoteWriter();
		private readonly Plugins.Core.UnitNotes.Serialization.UnitNoteReader _unitNoteReader = new Plugins.Core.UnitNotes.Serialization.UnitNoteReader();

		/// <summary>
		/// Only a writer exists for history, because the single history operation here returns a
		/// collection and never decodes a history payload.
		/// </summary>
		private readonly Plugins.Core.UnitHistories.Serialization.UnitHistoryWriter _unitHistoryWriter = new Plugins.Core.UnitHistories.Serialization.UnitHistoryWriter();

		/// <summary>
		/// The scopes writer encodes AssignedScopesResponse for both units and terminals. The
		/// reader decodes the ObjectScopesAssignment used by both assign methods.
		/// </summary>
		private readonly Plugins.Core.Scopes.Serialization.ScopesWriter _scopesWriter = new Plugins.Core.Scopes.Serialization.ScopesWriter();
		private readonly Plugins.Core.Scopes.Serialization.ScopesReader _scopesReader = new Plugins.Core.Scopes.Serialization.ScopesReader();

		/// <summary>
		/// Terminal profile codec. It decodes profile DTOs, profile collections and the update and
		/// filtration requests, and encodes profiles, profile collections, unit-profile responses
		/// and update responses.
		/// </summary>
		private readonly Plugins.Core.TerminalProfiles.Serialization.TerminalProfilesWriter _terminalProfilesWriter = new Plugins.Core.TerminalProfiles.Serialization.TerminalProfilesWriter();
		private readonly Plugins.Core.TerminalProfiles.Serialization.TerminalProfilesReader _terminalProfilesReader = new Plugins.Core.TerminalProfiles.Serialization.TerminalProfilesReader();

		/// <summary>
		/// Used only by GetTerminalInfo, to decode its TerminalInfoRequest and encode the
		/// TerminalInfo reply.
		/// </summary>
		private readonly Plugins.Core.Terminals.Serialization.TerminalConfigurationReader _terminalConfigurationReader = new Plugins.Core.Terminals.Serialization.TerminalConfigurationReader();
		private readonly Plugins.Core.Terminals.Serialization.TerminalConfigurationWriter _terminalConfigurationWriter = new Plugins.Core.Terminals.Serialization.TerminalConfigurationWriter();

		/// <summary>
		/// Shared codec for the generic request shapes (id, ids, guid, chunk and related-chunk
		/// requests) and the generic replies (count, ids, id and operation responses), used by most
		/// methods whatever the entity.
		/// </summary>
		private readonly Plugins.Core.ObjectOperations.Serialization.ObjectOperationsWriter _objectRequestWriter = new Plugins.Core.ObjectOperations.Serialization.ObjectOperationsWriter();
		private readonly Plugins.Core.ObjectOperations.Serialization.ObjectOperationsReader _objectRequestReader = new Plugins.Core.ObjectOperations.Serialization.ObjectOperationsReader();

		/// <summary>
		/// Used only by GetTerminalsSpamDays, for both its request and its response.
		/// </summary>
		private readonly Plugins.Core.TerminalSpams.Serialization.TerminalSpamWriter _terminalSpamWriter = new Plugins.Core.TerminalSpams.Serialization.TerminalSpamWriter();
		private readonly Plugins.Core.TerminalSpams.Serialization.TerminalSpamReader _terminalSpamReader = new Plugins.Core.TerminalSpams.Serialization.TerminalSpamReader();
		#endregion

		/// <summary>
		/// Takes the repository that all operations are forwarded to. The serialization helpers
		/// come from the field initializers, which run before this body.
		/// </summary>
		public UnitsRepositoryHandler(IUnitsRepository unitsRepository)
		{
			// Failing here, at construction, means any handler that exists has a repository, so no
			// dispatched call can fail for lack of one.
			if (unitsRepository == null)
			{
				throw new ArgumentNullException("unitsRepository");
			}

			this._unitsRepository = unitsRepository;
		}

		#region Implementation of ICommunicatorMessageHandler

		/// <summary>
		/// Returns the encoded reply for the named method, or null when the name is not handled.
		/// The communicator argument is not used; only message.Method and message.Argument are
		/// read. For example, a message with Method "GetUnit" and a Base64 id request as Argument
		/// runs GetUnit, which returns the encoded UnitDto.
		/// </summary>
		public string Handle(ICommunicator communicator, CommunicatorMessage message)
		{
			// A string switch compares with ordinal, case-sensitive equality, so "getunit" or a
			// name with a trailing space matches no case and falls to default. A null Method also
			// falls to default, but message itself is dereferenced here without a check and must
			// not be null.
			switch (message.Method)
			{
				// Cases that take no argument, like this one, ignore message.Argument entirely, so
				// any value sent with them is discarded.
				case "GetAllUnitsCount":
					return this.GetAllUnitsCount();

				case "GetAllUnitsIds":
					return this.GetAllUnitsIds();

                case "GetTerminalPreviews":
                    return this.GetTerminalPreviews();

				// The methods behind these three cases call Deserialize instead of
				// DeserializeBase64, unlike the rest. The client must encode their argument to
				// match that other path.
				case "GetProtocolAvailableTerminals":
					return this.GetProtocolAvailableTerminals(message.Argument);

				case "GetProtocolAvailableTerminalIds":
					return this.GetProtocolAvailableTerminalIds(message.Argument);

				case "GetLicenseAssignableTerminals":
					return this.GetLicenseAssignableTerminals(message.Argument);

				case "GetScopeUnitIds":
					return this.GetScopeUnitIds(message.Argument);

				case "GetUnit":
					return this.GetUnit(message.Argument);

				case "GetAllUnits":
					return this.GetAllUnits(message.Argument);

				case "GetUnpluggedUnitsCount":
					return this.GetUnpluggedUnitsCount(message.Argument);

				case "GetUnpluggedUnits":
					return this.GetUnpluggedUnits(message.Argument);

				// Count and list operations come in pairs. The count method decodes an
				// ObjectIdRequest while the matching list method decodes an
				// ObjectRelatedChunkRequest, so a client calling both sends two differently shaped
				// payloads.
				case "GetScopeUnitsCount":
					return this.GetScopeUnitsCount(message.Argument);

				case "GetUnitPreviews":
					return this.GetUnitPreviews(message.Argument);

				case "GetUnitScopesPreviews":
					return this.GetUnitScopesPreviews(message.Argument);

				case "GetLicensingUnitScopesPreviews":
					return this.GetLicensingUnitScopesPreviews(message.Argument);

				case "GetScopeUnits":
					return this.GetScopeUnits(message.Argument);

				case "GetPositionUnitsCount":
					return this.GetPositionUnitsCount(message.Argument);

				case "GetPositionUnits":
					return this.GetPositionUnits(message.Argument);

				case "GetAccountUnitsCount":
					return this.GetAccountUnitsCount(message.Argument);

				case "GetAccountUnits":
					return this.GetAccountUnits(message.Argument);

				case "GetUnitsDevices":
					return this.GetUnitsDevices(message.Argument);

				case "GetUnits":
					return this.GetUnits(message.Argument);

				// Mutating cases: create returns an id response, while update and delete return an
				// operation response. Each is encoded with the object operations writer.
				case "CreateUnit":
					return this.CreateUnit(message.Argument);

				case "UpdateUnit":
					return this.UpdateUnit(message.Argument);

				case "DeleteUnit":
					return this.DeleteUnit(message.Argument);

				case "DeleteUnits":
					return this.DeleteUnits(message.Argument);

				case "GetUnitAssignedScopes":
					return this.GetUnitAssignedScopes(message.Argument);

				case "GetUnitsAssignedScopes":
					return this.GetUnitsAssignedScopes(message.Argument);

				case "AssignUnitScopes":
					return this.AssignUnitScopes(message.Argument);

				// Three scope-availability queries that take no argument. Each returns a different
				// units-family type: count info, a count collection, and an id response.
				case "GetAvailableScopesUnitsCountInfo":
					return this.GetAvailableScopesUnitsCountInfo();

				case "GetAvailableScopesUnitsCount":
					return this.GetAvailableScopesUnitsCount();

                case "GetAvailableScopesUnitsIds":
                    return this.GetAvailableScopesUnitsIds();

				case "GetUnitTypes":
					return this.GetUnitTypes();

				// Note cases: create, update and delete all send a full note DTO, delete included.
				case "GetUnitNotes":
					return this.GetUnitNotes(message.Argument);

				case "CreateUnitNote":
					return this.CreateUnitNote(message.Argument);

				case "UpdateUnitNote":
					return this.UpdateUnitNote(message.Argument);

				case "DeleteUnitNote":
					return this.DeleteUnitNote(message.Argument);

				// Most terminal cases mirror the unit ones above, using the same request and
				// response shapes for counts, lists, create, update, delete and scope assignment.
				case "GetAllTerminalsCount":
					return this.GetAllTerminalsCount();

				case "GetTerminal":
					return this.GetTerminal(message.Argument);

				case "GetTerminalInfo":
					return this.GetTerminalInfo(message.Argument);

				case "GetAllTerminals":
					return this.GetAllTerminals(message.Argument);

				case "GetAllTerminalsForConfigurator":
					return this.GetAllTerminalsForConfigurator(message.Argument);

				case "GetScopeTerminalsCount":
					return this.GetScopeTerminalsCount(message.Argument);

				case "GetTerminalsSpamDays":
					return this.GetTerminalsSpamDays(message.Argument);

				case "GetScopeTerminals":
					return this.GetScopeTerminals(message.Argument);

				case "GetPositionTerminalsCount":
					return this.GetPositionTerminalsCount(message.Argument);

				case "GetPositionTerminals":
					return this.GetPositionTerminals(message.Argument);

				case "GetAccountTerminalsCount":
					return this.GetAccountTerminalsCount(message.Argument);

				case "GetAccountTerminals":
					return this.GetAccountTerminals(message.Argument);

                case "GetLicensedTerminalPreviews":
                    return this.GetLicensedTerminalPreviews();

				case "CreateTerminal":
					return this.CreateTerminal(message.Argument);

				case "CreateTerminals":
					return this.CreateTerminals(message.Argument);

				// CreateTerminalsV2 decodes a different request type from CreateTerminals but
				// returns the same response type. The two stay routed to separate methods while
				// sharing the reply encoding.
				case "CreateTerminalsV2":
					return this.CreateTerminalsV2(message.Argument);

				case "UpdateTerminal":
					return this.UpdateTerminal(message.Argument);

				case "DeleteTerminal":
					return this.DeleteTerminal(message.Argument);

				case "DeleteTerminals":
					return this.DeleteTerminals(message.Argument);

				case "GetTerminalAssignedScopes":
					return this.GetTerminalAssignedScopes(message.Argument);

				case "GetTerminalsAssignedScopes":
					return this.GetTerminalsAssignedScopes(message.Argument);

				case "AssignTerminalScopes":
					return this.AssignTerminalScopes(message.Argument);

				case "GetUnitHistory":
					return this.GetUnitHistory(message.Argument);

				// Two names map to two overloads. "GetTerminalProfiles" calls the parameterless
				// one, while "GetTerminalProfilesWithId" below calls the one taking the argument
				// string, which decodes an ids request.
				case "GetTerminalProfiles":
					return this.GetTerminalProfiles();

				case "GetTerminalProfile":
					return this.GetTerminalProfile(message.Argument);

				case "UpdateTerminalProfile":
					return this.UpdateTerminalProfile(message.Argument);

				case "GetTerminalProfilesWithId":
					return this.GetTerminalProfiles(message.Argument);

				case "GetTerminalProfilesByUnitIds":
					return this.GetTerminalProfilesByUnitIds(message.Argument);

				case "UpdateTerminalProfiles":
					return this.UpdateTerminalProfiles(message.Argument);

				// The two "...For" cases decode different requests, but both reply with
				// UpdateTerminalsProfileResponse through the profiles writer.
				case "UpdateTerminalProfileFor":
					return this.UpdateTerminalProfileFor(message.Argument);

				case "UpdateTerminalsFiltrationFor":
					return this.UpdateTerminalsFiltrationFor(message.Argument);

				case "SaveTerminalConfigAccessProfiles":
					return this.SaveTerminalConfigAccessProfiles(message.Argument);

				case "SaveTerminalAutoUpdateFirmware":
					return this.SaveTerminalAutoUpdateFirmware(message.Argument);

				// Unknown names give null rather than an exception, so the caller receives a null
				// reply instead of an encoded one.
				default: return null;
			}
		}

		#endregion

		/// <summary>
		/// Pattern shared by every method below: obtain or decode the input, call the repository,
		/// encode the result. The encoding writer must belong to the response type's family, here
		/// the object operations writer rather than the units writer.
		/// </summary>
		private string GetAllUnitsCount()
		{
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetAllUnitsCount();
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Returns the ids of all units, encoded with the object operations writer like the count
		/// above.
		/// </summary>
		private string GetAllUnitsIds()
		{
			ObjectOperations.ObjectIdsResponse response = this._unitsRepository.GetAllUnitsIds();
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectIdsResponse>(this._objectRequestWriter, response);
		}

        /// <summary>
        /// Terminal previews are encoded with the units writer, even though the type lives under
        /// Terminals.
        /// </summary>
        private string GetTerminalPreviews()
        {
            Terminals.TerminalPreviewDtoCollection terminalPreviewCollection = this._unitsRepository.GetTerminalPreviews();
            return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalPreviewDtoCollection>(this._unitsWriter, terminalPreviewCollection);
        }

		/// <summary>
		/// The guid request goes through Deserialize rather than DeserializeBase64, while the reply
		/// is still written with SerializeBase64. A client must encode the argument for the former.
		/// </summary>
		private string GetProtocolAvailableTerminals(string argument)
		{
			ObjectOperations.ObjectGuidRequest request = CustomSerializer.Instance.Deserialize<ObjectOperations.ObjectGuidRequest>(this._objectRequestReader, argument);
			Terminals.TerminalPreviewDtoCollection terminalPreviewCollection = this._unitsRepository.GetProtocolAvailableTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalPreviewDtoCollection>(this._unitsWriter, terminalPreviewCollection);
		}

		/// <summary>
		/// Same guid request path as the method above, through Deserialize, but returns a device id
		/// collection instead of previews.
		/// </summary>
		private string GetProtocolAvailableTerminalIds(string argument)
		{
			ObjectOperations.ObjectGuidRequest request = CustomSerializer.Instance.Deserialize<ObjectOperations.ObjectGuidRequest>(this._objectRequestReader, argument);
			Terminals.DeviceIdsCollection terminalPreviewCollection = this._unitsRepository.GetProtocolAvailableTerminalIds(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.DeviceIdsCollection>(this._unitsWriter, terminalPreviewCollection);
		}

		/// <summary>
		/// Third method using Deserialize. Its request type comes from the units family, so it is
		/// read with the units reader rather than the object operations reader.
		/// </summary>
		private string GetLicenseAssignableTerminals(string argument)
		{
			var request = CustomSerializer.Instance.Deserialize<Terminals.LicenseFiltrationTerminalsRequest>(this._unitsReader, argument);
			var terminalPreviewCollection = this._unitsRepository.GetLicenseAssignableTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalPreviewDtoCollection>(this._unitsWriter, terminalPreviewCollection);
		}

		/// <summary>
		/// Takes a single id request and returns a ScopeUnitsDtoCollection through the units
		/// writer.
		/// </summary>
		private string GetScopeUnitIds(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ScopeUnitsDtoCollection collection = this._unitsRepository.GetScopeUnitIds(request);
			return CustomSerializer.Instance.SerializeBase64<ScopeUnitsDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Reads one unit by id request; the UnitDto reply goes through the units writer.
		/// </summary>
		private string GetUnit(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			UnitDto dto = this._unitsRepository.GetUnit(idRequest);
			return CustomSerializer.Instance.SerializeBase64<UnitDto>(this._unitsWriter, dto);
		}

		/// <summary>
		/// Takes a chunk request rather than an id, since it lists all units instead of those
		/// related to one object.
		/// </summary>
		private string GetAllUnits(string argumentStr)
		{
            ObjectOperations.ObjectChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectChunkRequest>(this._objectRequestReader, argumentStr);
			UnitDtoCollection collection = this._unitsRepository.GetAllUnits(request);
			return CustomSerializer.Instance.SerializeBase64<UnitDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Count half of the unplugged pair: it decodes an id request, while GetUnpluggedUnits
		/// below decodes a related-chunk request.
		/// </summary>
		private string GetUnpluggedUnitsCount(string argumentStr)
		{
		    ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetUnpluggedUnitsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// List half of the unplugged pair, decoding a related-chunk request.
		/// </summary>
		private string GetUnpluggedUnits(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
			UnitDtoCollection collection = this._unitsRepository.GetUnpluggedUnits(request);
			return CustomSerializer.Instance.SerializeBase64<UnitDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Same id-request-to-count shape as GetUnpluggedUnitsCount, here for the units of a scope.
		/// </summary>
		private string GetScopeUnitsCount(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetScopeUnitsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Takes a list of ids and returns previews for them, not full unit DTOs.
		/// </summary>
		private string GetUnitPreviews(string argumentStr)
		{
            ObjectOperations.ObjectIdsRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			UnitPreviewDtoCollection collection = this._unitsRepository.GetUnitPreviews(request);
			return CustomSerializer.Instance.SerializeBase64<UnitPreviewDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// A single id request goes in and a scopes-preview collection comes out.
		/// </summary>
		private string GetUnitScopesPreviews(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			UnitScopesPreviewDtoCollection collection = this._unitsRepository.GetUnitScopesPreviews(request);
			return CustomSerializer.Instance.SerializeBase64<UnitScopesPreviewDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Same reply type as GetUnitScopesPreviews, but the request is a
		/// LicenseFiltrationUnitsRequest from the units family. It is read with the units reader
		/// through DeserializeBase64.
		/// </summary>
		private string GetLicensingUnitScopesPreviews(string argumentStr)
		{
		    LicenseFiltrationUnitsRequest request = CustomSerializer.Instance.DeserializeBase64<LicenseFiltrationUnitsRequest>(this._unitsReader, argumentStr);
			UnitScopesPreviewDtoCollection collection = this._unitsRepository.GetLicensingUnitScopesPreviews(request);
			return CustomSerializer.Instance.SerializeBase64<UnitScopesPreviewDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// List half of the scope pair, decoding a related-chunk request.
		/// </summary>
		private string GetScopeUnits(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
			UnitDtoCollection collection = this._unitsRepository.GetScopeUnits(request);
			return CustomSerializer.Instance.SerializeBase64<UnitDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Position count: an id request goes in, and a count response comes out through the object
		/// operations writer.
		/// </summary>
		private string GetPositionUnitsCount(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetPositionUnitsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Position list: a related-chunk request goes in, and a unit collection comes out through
		/// the units writer.
		/// </summary>
		private string GetPositionUnits(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
			UnitDtoCollection collection = this._unitsRepository.GetPositionUnits(request);
			return CustomSerializer.Instance.SerializeBase64<UnitDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Account count, shaped like the position count above.
		/// </summary>
		private string GetAccountUnitsCount(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetAccountUnitsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Account list, shaped like the position list above.
		/// </summary>
		private string GetAccountUnits(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
            UnitDtoCollection collection = this._unitsRepository.GetAccountUnits(request);
			return CustomSerializer.Instance.SerializeBase64<UnitDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// The parameter holds an encoded ObjectIdsRequest, not raw ids. The reply is written as a
		/// UnitsDevicesCollectionDto with the units writer.
		/// </summary>
		private string GetUnitsDevices(string unitsIds)
		{
            ObjectOperations.ObjectIdsRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, unitsIds);
			var collection = this._unitsRepository.GetUnitsDevices(request);
			return CustomSerializer.Instance.SerializeBase64<UnitsDevicesCollectionDto>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Ids request in, full unit DTOs out, unlike GetUnitPreviews, which returns previews for
		/// the same request shape.
		/// </summary>
		private string GetUnits(string argumentStr)
		{
            ObjectOperations.ObjectIdsRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			UnitDtoCollection collection = this._unitsRepository.GetUnits(request);
			return CustomSerializer.Instance.SerializeBase64<UnitDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// The whole UnitDto is decoded with the units reader, while the repository's id response
		/// is written with the object operations writer, so the two ends use different codecs.
		/// </summary>
		private string CreateUnit(string argumentStr)
		{
			UnitDto unitDto = CustomSerializer.Instance.DeserializeBase64<UnitDto>(this._unitsReader, argumentStr);
			ObjectOperations.ObjectIdResponse response = this._unitsRepository.CreateUnit(unitDto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectIdResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Update returns an operation response rather than the updated unit.
		/// </summary>
		private string UpdateUnit(string argumentStr)
		{
			UnitDto unitDto = CustomSerializer.Instance.DeserializeBase64<UnitDto>(this._unitsReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.UpdateUnit(unitDto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Deletes a single unit identified by an id request.
		/// </summary>
		private string DeleteUnit(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.DeleteUnit(idRequest);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Bulk delete by ids request; one operation response covers the whole batch.
		/// </summary>
		private string DeleteUnits(string argumentStr)
		{
            ObjectOperations.ObjectIdsRequest idsRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.DeleteUnits(idsRequest);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Takes a single id request, and the reply is written with the scopes writer, not the
		/// object operations writer.
		/// </summary>
		private string GetUnitAssignedScopes(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			Scopes.AssignedScopesResponse response = this._unitsRepository.GetUnitAssignedScopes(idRequest);
			return CustomSerializer.Instance.SerializeBase64<Scopes.AssignedScopesResponse>(this._scopesWriter, response);
		}

		/// <summary>
		/// Multi-id variant of the method above, returning the same response type.
		/// </summary>
		private string GetUnitsAssignedScopes(string argumentStr)
		{
			ObjectOperations.ObjectIdsRequest idsRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			Scopes.AssignedScopesResponse response = this._unitsRepository.GetUnitsAssignedScopes(idsRequest);
			return CustomSerializer.Instance.SerializeBase64<Scopes.AssignedScopesResponse>(this._scopesWriter, response);
		}

		/// <summary>
		/// Decodes the assignment with the scopes reader. The outcome is a plain operation response
		/// from the object operations writer.
		/// </summary>
		private string AssignUnitScopes(string argumentStr)
		{
		    var  scopesAssignment = CustomSerializer.Instance.DeserializeBase64<Scopes.ObjectScopesAssignment>(this._scopesReader, argumentStr);

			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.AssignUnitScopes(scopesAssignment);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Takes no argument. The count info is a units-family type and goes through the units
		/// writer.
		/// </summary>
		private string GetAvailableScopesUnitsCountInfo()
		{
			UnitsCountInfo countInfo = this._unitsRepository.GetAvailableScopesUnitsCountInfo();
			return CustomSerializer.Instance.SerializeBase64<UnitsCountInfo>(this._unitsWriter, countInfo);
		}

		/// <summary>
		/// Takes no argument and returns the per-scope counts as a collection through the units
		/// writer.
		/// </summary>
		private string GetAvailableScopesUnitsCount()
		{
            ScopesUnitsCountCollectionDto countInfo = this._unitsRepository.GetAvailableScopesUnitsCount();
			return CustomSerializer.Instance.SerializeBase64<ScopesUnitsCountCollectionDto>(this._unitsWriter, countInfo);
		}

        /// <summary>
        /// Takes no argument and replies with a ScopeUnitIdsResponse through the units writer.
        /// </summary>
        private string GetAvailableScopesUnitsIds()
        {
            ScopeUnitIdsResponse countInfo = this._unitsRepository.GetAvailableScopesUnitsIds();
			return CustomSerializer.Instance.SerializeBase64<ScopeUnitIdsResponse>(this._unitsWriter, countInfo);
        }

		/// <summary>
		/// Takes no argument; the unit type list is encoded with the units writer.
		/// </summary>
		private string GetUnitTypes()
		{
			var dto = this._unitsRepository.GetUnitTypes();
			return CustomSerializer.Instance.SerializeBase64<UnitTypeDtoCollection>(this._unitsWriter, dto);
		}

		/// <summary>
		/// Notes are looked up by a unit id request but encoded with the note writer.
		/// </summary>
		private string GetUnitNotes(string argumentStr)
		{
			ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			Plugins.Core.UnitNotes.UnitNoteDtoCollection collection = this._unitsRepository.GetUnitNotes(idRequest);
			return CustomSerializer.Instance.SerializeBase64<Plugins.Core.UnitNotes.UnitNoteDtoCollection>(this._unitNoteWriter, collection);
		}

		/// <summary>
		/// Returns the created note itself, encoded with the note writer, rather than an id
		/// response as CreateUnit does.
		/// </summary>
		private string CreateUnitNote(string argumentStr)
		{
			Plugins.Core.UnitNotes.UnitNoteDto dto = CustomSerializer.Instance.DeserializeBase64<Plugins.Core.UnitNotes.UnitNoteDto>(this._unitNoteReader, argumentStr);
			Plugins.Core.UnitNotes.UnitNoteDto response = this._unitsRepository.CreateUnitNote(dto);
			return CustomSerializer.Instance.SerializeBase64<Plugins.Core.UnitNotes.UnitNoteDto>(this._unitNoteWriter, response);
		}

		/// <summary>
		/// Update replies with a generic operation response, so this method reads with the note
		/// reader and writes with the object operations writer.
		/// </summary>
		private string UpdateUnitNote(string argumentStr)
		{
			Plugins.Core.UnitNotes.UnitNoteDto dto = CustomSerializer.Instance.DeserializeBase64<Plugins.Core.UnitNotes.UnitNoteDto>(this._unitNoteReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.UpdateUnitNote(dto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Delete takes a full note DTO decoded with the note reader, not an id request.
		/// </summary>
		private string DeleteUnitNote(string argumentStr)
		{
			Plugins.Core.UnitNotes.UnitNoteDto dto = CustomSerializer.Instance.DeserializeBase64<Plugins.Core.UnitNotes.UnitNoteDto>(this._unitNoteReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.DeleteUnitNote(dto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Total terminal count, encoded like GetAllUnitsCount.
		/// </summary>
		private string GetAllTerminalsCount()
		{
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetAllTerminalsCount();
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Only method that uses the terminal configuration codec, for both its request and its
		/// reply.
		/// </summary>
		private string GetTerminalInfo(string argumentStr)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<Terminals.TerminalInfoRequest>(this._terminalConfigurationReader, argumentStr);

			var response = this._unitsRepository.GetTerminalInfo(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalInfo>(this._terminalConfigurationWriter, response);
		}

		/// <summary>
		/// Reads one terminal by id; the TerminalDto goes through the units writer.
		/// </summary>
		private string GetTerminal(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			Terminals.TerminalDto terminal = this._unitsRepository.GetTerminal(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalDto>(this._unitsWriter, terminal);
		}

		/// <summary>
		/// A chunk request goes in and a terminal collection comes out.
		/// </summary>
		private string GetAllTerminals(string argumentStr)
		{
            ObjectOperations.ObjectChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectChunkRequest>(this._objectRequestReader, argumentStr);
			Terminals.TerminalDtoCollection collection = this._unitsRepository.GetAllTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Same request and reply types as GetAllTerminals; only the repository method differs.
		/// </summary>
		private string GetAllTerminalsForConfigurator(string argumentStr)
		{
            ObjectOperations.ObjectChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectChunkRequest>(this._objectRequestReader, argumentStr);
			Terminals.TerminalDtoCollection collection = this._unitsRepository.GetAllTerminalsForConfigurator(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Scope terminal count from an id request.
		/// </summary>
		private string GetScopeTerminalsCount(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetScopeTerminalsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Both ends use the spam codec. The var locals take the type named in the deserialize call
		/// and the repository's return type.
		/// </summary>
		private string GetTerminalsSpamDays(string argumentStr)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<TerminalSpams.TerminalSpamDaysRequest>(this._terminalSpamReader, argumentStr);
			var response = this._unitsRepository.GetTerminalsSpamDays(request);
			return CustomSerializer.Instance.SerializeBase64<TerminalSpams.TerminalSpamDaysResponse>(this._terminalSpamWriter, response);
		}

		/// <summary>
		/// Scope terminal list from a related-chunk request.
		/// </summary>
		private string GetScopeTerminals(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
			Terminals.TerminalDtoCollection collection = this._unitsRepository.GetScopeTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Position terminal count from an id request.
		/// </summary>
		private string GetPositionTerminalsCount(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetPositionTerminalsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Position terminal list from a related-chunk request.
		/// </summary>
		private string GetPositionTerminals(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
			Terminals.TerminalDtoCollection collection = this._unitsRepository.GetPositionTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalDtoCollection>(this._unitsWriter, collection);
		}

		/// <summary>
		/// Account terminal count from an id request.
		/// </summary>
		private string GetAccountTerminalsCount(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectCountResponse count = this._unitsRepository.GetAccountTerminalsCount(request);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectCountResponse>(this._objectRequestWriter, count);
		}

		/// <summary>
		/// Account terminal list from a related-chunk request.
		/// </summary>
		private string GetAccountTerminals(string argumentStr)
		{
            ObjectOperations.ObjectRelatedChunkRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectRelatedChunkRequest>(this._objectRequestReader, argumentStr);
			Terminals.TerminalDtoCollection collection = this._unitsRepository.GetAccountTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalDtoCollection>(this._unitsWriter, collection);
		}

        /// <summary>
        /// Takes no argument; same reply type and writer as GetTerminalPreviews.
        /// </summary>
        private string GetLicensedTerminalPreviews()
        {
			Terminals.TerminalPreviewDtoCollection terminalPreviewCollection = this._unitsRepository.GetLicensedTerminalPreviews();
            return CustomSerializer.Instance.SerializeBase64<Terminals.TerminalPreviewDtoCollection>(this._unitsWriter, terminalPreviewCollection);
        }

		/// <summary>
		/// Single terminal create, returning an id response through the object operations writer,
		/// like CreateUnit.
		/// </summary>
		private string CreateTerminal(string argumentStr)
		{
			Terminals.TerminalDto terminalDto = CustomSerializer.Instance.DeserializeBase64<Terminals.TerminalDto>(this._unitsReader, argumentStr);
			ObjectOperations.ObjectIdResponse response = this._unitsRepository.CreateTerminal(terminalDto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectIdResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Batch create: both request and response are units-family types, so both ends use the
		/// units codec, unlike the single CreateTerminal.
		/// </summary>
		private string CreateTerminals(string argumentStr)
		{
			Terminals.CreateTerminalsRequest request = CustomSerializer.Instance.DeserializeBase64<Terminals.CreateTerminalsRequest>(this._unitsReader, argumentStr);
			Terminals.CreateTerminalsResponse response = this._unitsRepository.CreateTerminals(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.CreateTerminalsResponse>(this._unitsWriter, response);
		}

		/// <summary>
		/// V2 request with the same response type and codec as CreateTerminals.
		/// </summary>
		private string CreateTerminalsV2(string argumentStr)
		{
			Terminals.CreateTerminalsRequestV2 request = CustomSerializer.Instance.DeserializeBase64<Terminals.CreateTerminalsRequestV2>(this._unitsReader, argumentStr);
			Terminals.CreateTerminalsResponse response = this._unitsRepository.CreateTerminalsV2(request);
			return CustomSerializer.Instance.SerializeBase64<Terminals.CreateTerminalsResponse>(this._unitsWriter, response);
		}

		/// <summary>
		/// Decodes a TerminalDto with the units reader and returns an operation response.
		/// </summary>
		private string UpdateTerminal(string argumentStr)
		{
			Terminals.TerminalDto unitDto = CustomSerializer.Instance.DeserializeBase64<Terminals.TerminalDto>(this._unitsReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.UpdateTerminal(unitDto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Deletes one terminal identified by an id request.
		/// </summary>
		private string DeleteTerminal(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.DeleteTerminal(idRequest);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Deletes several terminals by ids request, with a single operation response for the
		/// batch.
		/// </summary>
		private string DeleteTerminals(string argumentStr)
		{
            ObjectOperations.ObjectIdsRequest idsRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.DeleteTerminals(idsRequest);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Terminal scopes by id request, written with the scopes writer.
		/// </summary>
		private string GetTerminalAssignedScopes(string argumentStr)
		{
            ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			Scopes.AssignedScopesResponse response = this._unitsRepository.GetTerminalAssignedScopes(idRequest);
			return CustomSerializer.Instance.SerializeBase64<Scopes.AssignedScopesResponse>(this._scopesWriter, response);
		}

		/// <summary>
		/// Multi-id variant returning the same AssignedScopesResponse.
		/// </summary>
		private string GetTerminalsAssignedScopes(string argumentStr)
		{
			ObjectOperations.ObjectIdsRequest idsRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			Scopes.AssignedScopesResponse response = this._unitsRepository.GetTerminalsAssignedScopes(idsRequest);
			return CustomSerializer.Instance.SerializeBase64<Scopes.AssignedScopesResponse>(this._scopesWriter, response);
		}

		/// <summary>
		/// Same decoding and reply as AssignUnitScopes, forwarded to the terminal assignment method
		/// instead.
		/// </summary>
		private string AssignTerminalScopes(string argumentStr)
		{
			Scopes.ObjectScopesAssignment scopesAssignment = CustomSerializer.Instance.DeserializeBase64<Scopes.ObjectScopesAssignment>(this._scopesReader, argumentStr);

			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.AssignTerminalScopes(scopesAssignment);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// History by unit id request, encoded with the history writer; this is the only use of
		/// that field.
		/// </summary>
		private string GetUnitHistory(string argumentStr)
		{
			ObjectOperations.ObjectIdRequest idRequest = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			Plugins.Core.UnitHistories.UnitHistoryItemDtoCollection collection = this._unitsRepository.GetUnitHistory(idRequest);
			return CustomSerializer.Instance.SerializeBase64<Plugins.Core.UnitHistories.UnitHistoryItemDtoCollection>(this._unitHistoryWriter, collection);
		}

		/// <summary>
		/// Parameterless overload, reached by the "GetTerminalProfiles" case.
		/// </summary>
		private string GetTerminalProfiles()
		{
			TerminalProfiles.TerminalProfileDtoCollection response = this._unitsRepository.GetTerminalProfiles();
			return CustomSerializer.Instance.SerializeBase64<TerminalProfiles.TerminalProfileDtoCollection>(this._terminalProfilesWriter, response);
		}

		/// <summary>
		/// Reads one profile by id request and encodes it with the profiles writer.
		/// </summary>
		private string GetTerminalProfile(string argumentStr)
		{
			ObjectOperations.ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdRequest>(this._objectRequestReader, argumentStr);
			TerminalProfiles.TerminalProfileDto dto = this._unitsRepository.GetTerminalProfile(request);
			return CustomSerializer.Instance.SerializeBase64<TerminalProfiles.TerminalProfileDto>(this._terminalProfilesWriter, dto);
		}

		/// <summary>
		/// The profile is decoded with the profiles reader, and the operation response is written
		/// with the object operations writer.
		/// </summary>
		private string UpdateTerminalProfile(string argumentStr)
		{
			TerminalProfiles.TerminalProfileDto dto = CustomSerializer.Instance.DeserializeBase64<TerminalProfiles.TerminalProfileDto>(this._terminalProfilesReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.UpdateTerminalProfile(dto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// Overload taking the argument, reached by "GetTerminalProfilesWithId". It decodes an ids
		/// request and returns the same collection type as the parameterless overload.
		/// </summary>
		private string GetTerminalProfiles(string argumentStr)
		{
			ObjectOperations.ObjectIdsRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			TerminalProfiles.TerminalProfileDtoCollection response = this._unitsRepository.GetTerminalProfiles(request);
			return CustomSerializer.Instance.SerializeBase64<TerminalProfiles.TerminalProfileDtoCollection>(this._terminalProfilesWriter, response);
		}

		/// <summary>
		/// Takes an ids request; the UnitProfileCollectionResponse reply is encoded with the
		/// profiles writer.
		/// </summary>
		private string GetTerminalProfilesByUnitIds(string argumentStr)
		{
			ObjectOperations.ObjectIdsRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectOperations.ObjectIdsRequest>(this._objectRequestReader, argumentStr);
			TerminalProfiles.UnitProfileCollectionResponse response = this._unitsRepository.GetTerminalProfilesByUnitIds(request);
			return CustomSerializer.Instance.SerializeBase64<TerminalProfiles.UnitProfileCollectionResponse>(this._terminalProfilesWriter, response);
		}

		/// <summary>
		/// Bulk profile update from a decoded profile collection, with one operation response for
		/// the batch.
		/// </summary>
		private string UpdateTerminalProfiles(string argumentStr)
		{
			TerminalProfiles.TerminalProfileDtoCollection dto = CustomSerializer.Instance.DeserializeBase64<TerminalProfiles.TerminalProfileDtoCollection>(this._terminalProfilesReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.UpdateTerminalProfiles(dto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

		/// <summary>
		/// The reply type is profile-specific rather than a generic operation response, so both
		/// ends use the profiles codec.
		/// </summary>
		private string UpdateTerminalProfileFor(string argumentStr)
		{
			TerminalProfiles.UpdateTerminalsProfileRequest dto = CustomSerializer.Instance.DeserializeBase64<TerminalProfiles.UpdateTerminalsProfileRequest>(this._terminalProfilesReader, argumentStr);
			TerminalProfiles.UpdateTerminalsProfileResponse response = this._unitsRepository.UpdateTerminalProfileFor(dto);
			return CustomSerializer.Instance.SerializeBase64<TerminalProfiles.UpdateTerminalsProfileResponse>(this._terminalProfilesWriter, response);
		}

		/// <summary>
		/// Shares its response type with UpdateTerminalProfileFor but decodes an
		/// ApplyFilterSettingsRequest.
		/// </summary>
		private string UpdateTerminalsFiltrationFor(string argumentStr)
		{
			TerminalProfiles.ApplyFilterSettingsRequest dto = CustomSerializer.Instance.DeserializeBase64<TerminalProfiles.ApplyFilterSettingsRequest>(this._terminalProfilesReader, argumentStr);
			TerminalProfiles.UpdateTerminalsProfileResponse response = this._unitsRepository.UpdateTerminalsFiltrationFor(dto);
			return CustomSerializer.Instance.SerializeBase64<TerminalProfiles.UpdateTerminalsProfileResponse>(this._terminalProfilesWriter, response);
		}

		/// <summary>
		/// The config access collection is decoded with the units reader, and the outcome goes
		/// through the object operations writer.
		/// </summary>
		private string SaveTerminalConfigAccessProfiles(string argumentStr)
		{
            Terminals.TerminalConfigAccessCollection dto = CustomSerializer.Instance.DeserializeBase64<Terminals.TerminalConfigAccessCollection>(this._unitsReader, argumentStr);
			ObjectOperations.ObjectOperationResponse response = this._unitsRepository.SaveTerminalConfigAccessProfiles(dto);
			return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
		}

        /// <summary>
        /// Same shape as SaveTerminalConfigAccessProfiles, for an auto-update firmware collection.
        /// </summary>
        private string SaveTerminalAutoUpdateFirmware(string argumentStr)
        {
            Terminals.TerminalAutoUpdateFirmwareCollection dto = CustomSerializer.Instance.DeserializeBase64<Terminals.TerminalAutoUpdateFirmwareCollection>(this._unitsReader, argumentStr);
            ObjectOperations.ObjectOperationResponse response = this._unitsRepository.SaveTerminalAutoUpdateFirmware(dto);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperations.ObjectOperationResponse>(this._objectRequestWriter, response);
        }
    }
}

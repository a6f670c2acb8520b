using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.UnitHistories;
using Scout.Plugins.Core.UnitNotes;

namespace Scout.Plugins.Core.Units
{
    /// <summary>
    /// Defines the interface of the repository for the unit operations.
    /// </summary>
    public interface IUnitsRepository : IRepository
    {
        /// <summary>
        /// Gets all units count.
        /// </summary>
        /// <returns>
        /// The units count.
        /// </returns>
        ObjectCountResponse GetAllUnitsCount();

        /// <summary>
        /// Gets all units identifiers.
        /// </summary>
        /// <returns>
        /// The units identifiers.
        /// </returns>
        ObjectIdsResponse GetAllUnitsIds();

        /// <summary>
        /// Returns previews of all terminals.
        /// </summary>
        TerminalPreviewDtoCollection GetTerminalPreviews();

        /// <summary>
        /// Gets licensed terminals previews.
        /// </summary>
        /// <remarks>
        /// This method is not liscense aware and will return even non accessed terminals
        /// </remarks>
        /// <returns>The collection of terminal previews.</returns>
        TerminalPreviewDtoCollection GetLicensedTerminalPreviews();

        /// <summary>
        /// Gets the of available for protocol terminals previews.
        /// </summary>
        /// <param name="protocolId">The protocol id collection.</param>
        /// <returns>The collection of terminal previews.</returns>
        TerminalPreviewDtoCollection GetProtocolAvailableTerminals(ObjectGuidRequest protocolId);

        /// <summary>
        /// Returns the same selection as GetProtocolAvailableTerminals, but as device identifiers
        /// only.
        /// </summary>
        DeviceIdsCollection GetProtocolAvailableTerminalIds(ObjectGuidRequest protocolId);

        /// <summary>
        /// Gets the terminals which license assigned to user.
        /// </summary>
        /// <returns>The collection of preview license available terminals.</returns>
        TerminalPreviewDtoCollection GetLicenseAssignableTerminals(LicenseFiltrationTerminalsRequest licenseFiltrationTerminalsRequest);

        /// <summary>
        /// Returns the unit identifiers that belong to the given scope.
        /// </summary>
        ScopeUnitsDtoCollection GetScopeUnitIds(ObjectIdRequest scopeId);

        /// <summary>
        /// Gets the information about the unit.
        /// </summary>
        /// <param name="request">Request with the unit identifier.</param>
        /// <returns>
        /// The unit information.
        /// </returns>
        UnitDto GetUnit(ObjectIdRequest request);

        /// <summary>
        /// Gets all units.
        /// </summary>
        /// <param name="request">Filtering request.</param>
        /// <returns>The all units.</returns>
        UnitDtoCollection GetAllUnits(ObjectChunkRequest request);

        /// <summary>
        /// Gets units count which are not plugged to terminals.
        /// </summary>
        /// <param name="companyId">Account identifier.</param>
        /// <returns>The count of units not plugged to terminals.</returns>
        ObjectCountResponse GetUnpluggedUnitsCount(ObjectIdRequest companyId);

        /// <summary>
        /// Gets units which are not plugged to terminals.
        /// </summary>
        /// <param name = "requestWithCompanyId" > Chunk request. Must contains account identifier.</param>
        /// <returns>Units collection.</returns>
        UnitDtoCollection GetUnpluggedUnits(ObjectRelatedChunkRequest requestWithCompanyId);

        /// <summary>
        /// Gets the units count in the scope.
        /// </summary>
        /// <param name="scopeId">Scope identifier.</param>
        /// <returns>
        /// The units count in the scope.
        /// </returns>
        ObjectCountResponse GetScopeUnitsCount(ObjectIdRequest scopeId);

        /// <summary>
        /// Returns unit previews, each with its scopes, for the given scope.
        /// </summary>
        UnitScopesPreviewDtoCollection GetUnitScopesPreviews(ObjectIdRequest scopeId);

        /// <summary>
        /// Same shape as GetUnitScopesPreviews, but filtered by the license criteria in the
        /// request.
        /// </summary>
        UnitScopesPreviewDtoCollection GetLicensingUnitScopesPreviews(LicenseFiltrationUnitsRequest request);

        /// <summary>
        /// Returns previews of the units whose identifiers are in the request.
        /// </summary>
        UnitPreviewDtoCollection GetUnitPreviews(ObjectIdsRequest unitIds);

        /// <summary>
        /// Gets the units in the scope.
        /// </summary>
        /// <param name="scopeId">Scope identifier.</param>
        /// <returns>
        /// The units in the scope.
        /// </returns>
        UnitDtoCollection GetScopeUnits(ObjectRelatedChunkRequest scopeId);

        /// <summary>
        /// Gets the units count in the position.
        /// </summary>
        /// <param name="positionId">Position identifier.</param>
        /// <returns>
        /// The units count in the position.
        /// </returns>
        ObjectCountResponse GetPositionUnitsCount(ObjectIdRequest positionId);

        /// <summary>
        /// Gets the units in the position.
        /// </summary>
        /// <param name="positionId">Position identifier.</param>
        /// <returns>
        /// The units in the position.
        /// </returns>
        UnitDtoCollection GetPositionUnits(ObjectRelatedChunkRequest positionId);

        /// <summary>
        /// Gets the units count in the account.
        /// </summary>
        /// <param name="accountId">The account identifier.</param>
        /// <returns>
        /// The units count in the account.
        /// </returns>
        ObjectCountResponse GetAccountUnitsCount(ObjectIdRequest accountId);

        /// <summary>
        /// Gets the units in the account
        /// </summary>
        /// <param name="accountId">Account identifier.</param>
        /// <returns>
        /// The units in the account.
        /// </returns>
        UnitDtoCollection GetAccountUnits(ObjectRelatedChunkRequest accountId);

        /// <summary>
        /// Gets the devices related to the units.
        /// </summary>
        /// <param name="unitsIds">The units identifiers.</param>
        /// <returns>
        /// The devices related to the units.
        /// </returns>
        UnitsDevicesCollectionDto GetUnitsDevices(ObjectIdsRequest unitsIds);

        /// <summary>
        /// Gets the units.
        /// </summary>
        /// <param name="unitIds">Units identifiers.</param>
        /// <returns>
        /// The units.
        /// </returns>
        UnitDtoCollection GetUnits(ObjectIdsRequest unitIds);

        /// <summary>
        /// Gets the identifiers of the units licensed for the report.
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <returns>Identifiers of the units licensed for the report.</returns>
        ObjectIdsResponse GetUnitsLicensedForReport(ObjectGuidRequest reportId);

        /// <summary>
        /// Creates new unit.
        /// </summary>
        /// <param name="unit">New unit information.</param>
        /// <returns>
        /// Response with unit identifier.
        /// </returns>
        ObjectIdResponse CreateUnit(UnitDto unit);

        /// <summary>
        /// Updates the unit.
        /// </summary>
        /// <param name="unit">The unit for update.</param>
        /// <returns>
        /// Response with operation result.
        /// </returns>
        ObjectOperationResponse UpdateUnit(UnitDto unit);

        /// <summary>
        /// Deletes the unit.
        /// </summary>
        /// <param name="unitId">The unit identifier.</param>
        /// <returns>Response with operation result.</returns>
        ObjectOperationResponse DeleteUnit(ObjectIdRequest unitId);

        /// <summary>
        /// Deletes the units by their identifiers.
        /// </summary>
        /// <param name="unitIds">The ids of units to be deleted.</param>
        /// <returns>Response with operation result.</returns>
        ObjectOperationResponse DeleteUnits(ObjectIdsRequest unitIds);

        /// <summary>
        /// Gets the scopes assigned to the unit.
        /// </summary>
        /// <param name="unitId">The unit identifier.</param>
        /// <returns>
        /// Response with the scopes assigned to the unit.
        /// </returns>
        AssignedScopesResponse GetUnitAssignedScopes(ObjectIdRequest unitId);

        /// <summary>
        /// Gets the scopes assigned to the units.
        /// </summary>
        /// <param name="unitIds">The units identifiers.</param>
        /// <returns>
        /// Response with the scopes assigned to the units.
        /// </returns>
        AssignedScopesResponse GetUnitsAssignedScopes(ObjectIdsRequest unitIds);

        /// <summary>
        /// Assigns the scopes to the units.
        /// </summary>
        /// <param name="request">The request with information about scopes to be assigned, unassigned and left unchanged.</param>
        /// <returns>
        /// Response with operation result.
        /// </returns>
        ObjectOperationResponse AssignUnitScopes(ObjectScopesAssignment request);

        /// <summary>
        /// Counts units across the scopes available to the caller. The next two methods break this
        /// down per scope and by identifier.
        /// </summary>
        UnitsCountInfo GetAvailableScopesUnitsCountInfo();

        ScopesUnitsCountCollectionDto GetAvailableScopesUnitsCount();

        ScopeUnitIdsResponse GetAvailableScopesUnitsIds();

        /// <summary>
        /// Gets unit device types.
        /// </summary>
        /// <returns>The unit device types.</returns>
        UnitTypeDtoCollection GetUnitTypes();

        /// <summary>
        /// Gets unit notes.
        /// </summary>
        /// <param name="unitId">The unit id.</param>
        /// <returns>The unit notes.</returns>
        UnitNoteDtoCollection GetUnitNotes(ObjectIdRequest unitId);

        /// <summary>
        /// Creates unit note.
        /// </summary>
        /// <param name="unitNote">The unit note.</param>
        /// <returns>The created unit note.</returns>
        UnitNoteDto CreateUnitNote(UnitNoteDto unitNote);

        /// <summary>
        /// Updates unit note.
        /// </summary>
        /// <param name="unitNote">The unit note.</param>
        /// <returns>The operation response.</returns>
        ObjectOperationResponse UpdateUnitNote(UnitNoteDto unitNote);

        /// <summary>
        /// Deletes unit note.
        /// </summary>
        /// <param name="unitNote">The unit note.</param>
        /// <returns>The operation response.</returns>
        ObjectOperationResponse DeleteUnitNote(UnitNoteDto unitNote);

        /// <summary>
        /// Gets all terminals count.
        /// </summary>
        ObjectCountResponse GetAllTerminalsCount();

        /// <summary>
        /// Gets terminal info.
        /// </summary>
        /// <param name="terminalId">Terminal identifier.</param>
        TerminalDto GetTerminal(ObjectIdRequest terminalId);

        /// <summary>
        /// Takes a TerminalInfoRequest, not an ObjectIdRequest like GetTerminal.
        /// </summary>
        TerminalInfo GetTerminalInfo(TerminalInfoRequest deviceId);

        /// <summary>
        /// Gets the terminals.
        /// </summary>
        /// <param name="request">Filtration request.</param>
        TerminalDtoCollection GetAllTerminals(ObjectChunkRequest request);

        /// <summary>
        /// Get the descriptions of terminals filtered by documentation.
        /// </summary>
        /// <param name="request">Filtration request.</param>
        /// <returns>Filtered list of terminal descriptions.</returns>
        TerminalDtoCollection GetAllTerminalsForConfigurator(ObjectChunkRequest request);

        /// <summary>
        /// Gets the count of the terminals assigned to the scope.
        /// </summary>
        /// <param name="scopeId">Scope identifier.</param>
        /// <returns>Number of the terminals assigned to the scope.</returns>
        ObjectCountResponse GetScopeTerminalsCount(ObjectIdRequest scopeId);

        /// <summary>
        /// Gets, for each terminal, the number of days on which it sent too many messages.
        /// </summary>
        /// <param name="request">Terminal identifiers.</param>
        TerminalSpams.TerminalSpamDaysResponse GetTerminalsSpamDays(TerminalSpams.TerminalSpamDaysRequest request);

        /// <summary>
        /// Gets the terminals assigned to the scope.
        /// </summary>
        /// <param name="requestWithScopeId">Request with scope identifier.</param>
        /// <returns>The terminals assigned to the scope.</returns>
        TerminalDtoCollection GetScopeTerminals(ObjectRelatedChunkRequest requestWithScopeId);

        /// <summary>
        /// Gets the terminals count in the position.
        /// </summary>
        /// <param name="positionId">The position identifier.</param>
        /// <returns>The terminals count in the position.</returns>
        ObjectCountResponse GetPositionTerminalsCount(ObjectIdRequest positionId);

        /// <summary>
        /// Gets the terminals in the position.
        /// </summary>
        /// <param name="requestPositionId">Request with the position identifier.</param>
        /// <returns>The terminals assigned to the position.</returns>
        TerminalDtoCollection GetPositionTerminals(ObjectRelatedChunkRequest requestPositionId);

        /// <summary>
        /// Gets the terminals count in the account.
        /// </summary>
        /// <param name="accountId">The account identifier.</param>
        /// <returns>The terminals count in the account.</returns>
        ObjectCountResponse GetAccountTerminalsCount(ObjectIdRequest accountId);

        /// <summary>
        /// Gets the terminals in the account.
        /// </summary>
        /// <param name="requestAccountId">Request with the account identifier.</param>
        /// <returns>The terminals in the account.</returns>
        TerminalDtoCollection GetAccountTerminals(ObjectRelatedChunkRequest requestAccountId);

        /// <summary>
        /// Creates new terminal.
        /// </summary>
        /// <param name="terminal">New terminal information.</param>
        ObjectIdResponse CreateTerminal(TerminalDto terminal);

        /// <summary>
        /// Creates new terminal.
        /// </summary>
        /// <param name="request">New terminals information.</param>
        CreateTerminalsResponse CreateTerminals(CreateTerminalsRequest request);

        /// <summary>
        /// Creates new terminal.
        /// </summary>
        /// <param name="request">New terminals information.</param>
        CreateTerminalsResponse CreateTerminalsV2(CreateTerminalsRequestV2 request);

        /// <summary>
        /// Updates the terminal.
        /// </summary>
        /// <param name="terminal">The terminal for update.</param>
        ObjectOperationResponse UpdateTerminal(TerminalDto terminal);

        /// <summary>
        /// Deletes the terminal.
        /// </summary>
        /// <param name="terminalId">The terminal identifier.</param>
        ObjectOperationResponse DeleteTerminal(ObjectIdRequest terminalId);

        /// <summary>
        /// Deletes the terminals.
        /// </summary>
        /// <param name="terminalIds">The terminals identifier.</param>
        ObjectOperationResponse DeleteTerminals(ObjectIdsRequest terminalIds);

        /// <summary>
        /// Gets the scopes assigned to the terminal.
        /// </summary>
        /// <param name="terminalId">The terminal identifier.</param>
        /// <returns>The scopes assigned to the terminal.</returns>
        AssignedScopesResponse GetTerminalAssignedScopes(ObjectIdRequest terminalId);

        /// <summary>
        /// Gets the scopes assigned to the terminals.
        /// </summary>
        /// <param name="terminalIds">The terminals identifiers.</param>
        /// <returns>The scopes assigned to the terminals.</returns>
        AssignedScopesResponse GetTerminalsAssignedScopes(ObjectIdsRequest terminalIds);

        /// <summary>
        /// Assigns the scopes to the terminals.
        /// </summary>
        /// <param name="request">The request with information about scopes to be assigned, unassigned and left unchanged.</param>
        ObjectOperationResponse AssignTerminalScopes(ObjectScopesAssignment request);

        /// <summary>
        /// Returns the history entries of the unit named in the request.
        /// </summary>
        UnitHistoryItemDtoCollection GetUnitHistory(ObjectIdRequest unitId);

        /// <summary>
        /// The overload without parameters returns every terminal profile. The ObjectIdsRequest
        /// overload below returns only the requested ones.
        /// </summary>
        TerminalProfileDtoCollection GetTerminalProfiles();

        /// <summary>
        /// The request carries a terminal identifier, so profiles are looked up by terminal, not by
        /// unit.
        /// </summary>
        TerminalProfileDto GetTerminalProfile(ObjectIdRequest terminalId);

        /// <summary>
        /// Updates a single profile. UpdateTerminalProfiles handles a collection.
        /// </summary>
        ObjectOperationResponse UpdateTerminalProfile(TerminalProfileDto terminalProfile);

        /// <summary>
        /// Gets the terminal profiles.
        /// </summary>
        /// <param name="request">The request, that contains identifiers of terminals, properties of which you want to receive.</param>
        /// <returns>A collection of terminal profiles.</returns>
        TerminalProfileDtoCollection GetTerminalProfiles(ObjectIdsRequest request);

        /// <summary>
        /// Gets the terminal profile for unit.
        /// </summary>
        /// <param name="request">The request with units ids.</param>
        /// <returns>Dictionary with key = unit id and value = terminal profile. </returns>
        UnitProfileCollectionResponse GetTerminalProfilesByUnitIds(ObjectIdsRequest request);

        /// <summary>
        /// Updates the terminal profile.
        /// </summary>
        /// <param name="terminalProfiles">The terminal profiles.</param>
        ObjectOperationResponse UpdateTerminalProfiles(TerminalProfileDtoCollection terminalProfiles);

        /// <summary>
        /// Apply profile setins for devices
        /// </summary>
        /// <param name="response">Ids and profile settings</param>
        /// <returns>Request response</returns>
        UpdateTerminalsProfileResponse UpdateTerminalProfileFor(UpdateTerminalsProfileRequest response);

        /// <summary>
        /// Appiles terminals configuration for filtration.
        /// </summary>
        /// <param name="request">Ids and profile settings.</param>
        /// <returns>A collection of terminal profiles.</returns>
        UpdateTerminalsProfileResponse UpdateTerminalsFiltrationFor(ApplyFilterSettingsRequest request);

        /// <summary>
        /// Saves the terminal configuration access profiles.
        /// </summary>
        /// <param name="terminalConfigAccessCollection">Collection of data about retrieved data about the profile. </param>
        ObjectOperationResponse SaveTerminalConfigAccessProfiles(TerminalConfigAccessCollection terminalConfigAccessCollection);

        /// <summary>
        /// Saves the terminal auto update defaults.
        /// </summary>
        /// <param name="terminalAutoUpdateFirmwareCollection">The terminal auto update firmware collection.</param>
        ObjectOperationResponse SaveTerminalAutoUpdateFirmware(TerminalAutoUpdateFirmwareCollection terminalAutoUpdateFirmwareCollection);
    }
}

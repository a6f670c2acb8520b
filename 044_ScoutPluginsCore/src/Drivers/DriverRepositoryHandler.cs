/*
 * Serves driver-related requests that arrive as communicator messages by routing each message's
 * method name to one repository operation. Handle switches on the method string and passes the
 * message argument, a Base64 text, to a private method. That method decodes the text into a typed
 * request through CustomSerializer, using the reader that matches the request type, and calls
 * either the drivers repository or the driver sessions repository. It then encodes the result back
 * to Base64 with the writer that matches the result type. The readers, writers and both
 * repositories are set once and shared by every call on the same handler instance, and a method
 * name with no matching case yields null instead of an encoded reply.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Drivers.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Keeps no per-request state of its own: every field is readonly and set at construction, so
    /// each reply depends only on its message and on what the repositories return.
    /// </summary>
    public class DriverRepositoryHandler : ICommunicatorMessageHandler
    {
        /// <summary>
        /// Serves every method except the three session queries GetUnitDriverInfo, GetUnitSessions
        /// and GetDriverSessions, including the check-in writes and GetDriversCurrentDevices.
        /// </summary>
        private readonly IDriversRepository _driversRepository;
        /// <summary>
        /// Only read through the three session queries; no write operation in this class goes to
        /// it.
        /// </summary>
        private readonly IDriverSessionsRepository _driverSessionsRepository;

        /// <summary>
        /// Fixed identifier for this handler, available without an instance because it is a const.
        /// </summary>
        public const string HandlerName = "DriverRepository";

        #region serialization objects

        /// <summary>
        /// Encodes every driver-side query result, including the session results from the sessions
        /// repository and the result of SaveDriverCheckIn.
        /// </summary>
        private readonly DriversWriter _driversWriter = new DriversWriter();
        /// <summary>
        /// Decodes the driver-specific request bodies: driver, group and token DTOs, binding units,
        /// check-in, session and licensing requests. Plain id requests use the object-operations
        /// reader instead.
        /// </summary>
        private readonly DriversReader _driversReader = new DriversReader();

        /// <summary>
        /// Only GetAssignedScopes encodes with this writer.
        /// </summary>
        private readonly Core.Scopes.Serialization.ScopesWriter _scopesWriter = new Core.Scopes.Serialization.ScopesWriter();
        /// <summary>
        /// Only AssignScopes decodes with this reader, for its ObjectScopesAssignment payload.
        /// </summary>
        private readonly Core.Scopes.Serialization.ScopesReader _scopesReader = new Core.Scopes.Serialization.ScopesReader();

        /// <summary>
        /// Decodes the generic ObjectIdRequest and ObjectIdsRequest arguments used by lookups,
        /// deletes and resets, whichever repository they are sent to.
        /// </summary>
        private readonly Core.ObjectOperations.Serialization.ObjectOperationsReader _objectRequestReader = new Core.ObjectOperations.Serialization.ObjectOperationsReader();
        /// <summary>
        /// Encodes the responses of create, update, delete, assign, token, binding and reset
        /// operations; each method picks its writer by the kind of object its repository call
        /// returns.
        /// </summary>
        private readonly Core.ObjectOperations.Serialization.ObjectOperationsWriter _objectRequestWriter = new Core.ObjectOperations.Serialization.ObjectOperationsWriter();
        #endregion

        /// <summary>
        /// Both repositories are required. Field initializers have already created the reader and
        /// writer objects before these checks run, and if both arguments are null the exception
        /// names driversRepository because it is checked first.
        /// </summary>
        public DriverRepositoryHandler(IDriversRepository driversRepository, IDriverSessionsRepository driverSessionsRepository)
        {
            if (driversRepository == null) throw new ArgumentNullException("driversRepository");
            if (driverSessionsRepository == null) throw new ArgumentNullException("driverSessionsRepository");
            _driversRepository = driversRepository;
            _driverSessionsRepository = driverSessionsRepository;
        }

        /// <summary>
        /// Matching on message.Method is exact and case-sensitive, so "getdrivers", or "GetDrivers"
        /// with a trailing space, passes every case and returns null. A null Method also matches no
        /// case and returns null rather than throwing.
        /// </summary>
        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
            switch (message.Method)
            {
                // The first two cases take no request body, so any argument sent with them is
                // ignored.
                case "GetAvailableDriverGroups":
                    return GetAvailableDriverGroups();
                case "GetAvailableDrivers":
                    return GetAvailableDrivers();
                case "GetSingleDriverByToken":
                    return GetSingleDriverByToken(message.Argument);
                case "GetDriverAvailableUnits":
                    return GetDriverAvailableUnits(message.Argument);
                case "GetDriverPreviews":
                    return GetDriverPreviews(message.Argument);
                case "GetScopeDrivers":
                    return GetScopeDrivers(message.Argument);
                case "GetPositionDrivers":
                    return GetPositionDrivers(message.Argument);
                case "CreateDriver":
                    return CreateDriver(message.Argument);
                case "UpdateDriver":
                    return UpdateDriver(message.Argument);
                case "DeleteDriver":
                    return DeleteDriver(message.Argument);
                case "GetLicensingDriverScopesPreview":
                    return GetLicensingDriverScopesPreview(message.Argument);
                case "GetDriver":
                    return GetDriver(message.Argument);
                case "GetGroupDrivers":
                    return GetGroupDrivers(message.Argument);
                case "GetMassGroupEmployees":
                    return GetMassGroupEmployees(message.Argument);
                case "CreateGroupAndAssign":
                    return CreateGroupAndAssign(message.Argument);
                case "CreateGroup":
                    return CreateGroup(message.Argument);
                case "UpdateGroup":
                    return UpdateGroup(message.Argument);
                case "DeleteGroup":
                    return DeleteGroup(message.Argument);
                case "AssignScopes":
                    return AssignScopes(message.Argument);
                case "GetAssignedScopes":
                    return GetAssignedScopes(message.Argument);
                case "GetDriverToken":
                    return GetDriverToken(message.Argument);
                case "GetDriverTokens":
                    return GetDriverTokens(message.Argument);
                case "CreateDriverToken":
                    return CreateDriverToken(message.Argument);
                case "CreateDriverTokens":
                    return CreateDriverTokens(message.Argument);
                case "DeleteDriverToken":
                    return DeleteDriverToken(message.Argument);
                case "DeleteDriverTokens":
                    return DeleteDriverTokens(message.Argument);
                case "SetDriverBindingUnits":
                    return SetDriverBindingUnits(message.Argument);
                case "SaveDriverCheckIn":
                    return SaveDriverCheckIn(message.Argument);
                case "ResetDriverCheckIn":
                    return ResetDriverCheckIn(message.Argument);
                case "ResetUnitCheckIn":
                    return ResetUnitCheckIn(message.Argument);
                case "GetDriversCurrentDevices":
                    return GetDriversCurrentDevices(message.Argument);
                case "GetDriverDriversGroup":
                    return GetDriverDriversGroup(message.Argument);
                case "GetDriverSessions":
                    return GetDriverSessions(message.Argument);
                case "GetUnitSessions":
                    return GetUnitSessions(message.Argument);
                case "GetUnitDriverInfo":
                    return GetUnitDriverInfo(message.Argument);
                case "GetDrivers":
                    return GetDrivers(message.Argument);
            }
            // Null means this handler has no method of that name. Exceptions from decoding, from
            // the repository or from encoding are not caught here and reach the caller of Handle.
            return null;
        }

        #region driver processing

        /// <summary>
        /// The repository result is encoded as is; this class applies no filtering.
        /// </summary>
        private string GetAvailableDriverGroups()
        {
            var data = _driversRepository.GetAvailableDriverGroups();
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        private string GetAvailableDrivers()
        {
            var data = _driversRepository.GetAvailableDrivers();
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Decodes with the drivers reader rather than the object-operations reader because
        /// GetSingleDriverRequest is a driver-specific type; every method here pairs its reader
        /// with its argument type.
        /// </summary>
        private string GetSingleDriverByToken(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<GetSingleDriverRequest>(_driversReader, argumentStr);
            var data = _driversRepository.GetSingleDriverByToken(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Takes a single object id, and its result goes through the drivers writer like the other
        /// driver queries.
        /// </summary>
        private string GetDriverAvailableUnits(string argumentStr)
        {
           var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
           var data = _driversRepository.GetDriverAvailableUnits(request);
           return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Takes an ObjectIdsRequest rather than a single id, so one message asks for previews of
        /// several drivers.
        /// </summary>
        private string GetDriverPreviews(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetDriverPreviews(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        private string GetScopeDrivers(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetScopeDrivers(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        private string GetPositionDrivers(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetPositionDrivers(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Write operations decode their DTO with the drivers reader but encode the repository's
        /// response with the object-operations writer. Trace: a Base64 DriverDto is decoded, passed
        /// to CreateDriver, and the returned response is re-encoded to Base64 as the reply.
        /// </summary>
        private string CreateDriver(string argumentStr)
        {
            var dto = CustomSerializer.Instance.DeserializeBase64<DriverDto>(_driversReader, argumentStr);
            var response = _driversRepository.CreateDriver(dto);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }


        /// <summary>
        /// Uses the same DTO type and writer as CreateDriver; whether the DTO matches an existing
        /// driver is decided by the repository.
        /// </summary>
        private string UpdateDriver(string argumentStr)
        {
            var dto = CustomSerializer.Instance.DeserializeBase64<DriverDto>(_driversReader, argumentStr);
            var response = _driversRepository.UpdateDriver(dto);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Deletion needs only an id, so the object-operations reader and writer are used on both
        /// sides.
        /// </summary>
        private string DeleteDriver(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var response = _driversRepository.DeleteDriver(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Takes several ids through ObjectIdsRequest, whereas GetDriver below takes one id through
        /// ObjectIdRequest; both replies use the drivers writer.
        /// </summary>
        private string GetDrivers(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetDrivers(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        private string GetDriver(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetDriver(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        private string GetGroupDrivers(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetGroupDrivers(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Takes an ObjectIdsRequest and is answered by the drivers repository through the drivers
        /// writer.
        /// </summary>
        private string GetMassGroupEmployees(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetMassGroupEmployees(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// CreateGroupAndAssign, CreateGroup and UpdateGroup all decode the same DriversGroupDto;
        /// only the repository method called differs.
        /// </summary>
        private string CreateGroupAndAssign(string argumentStr)
        {
            var dto = CustomSerializer.Instance.DeserializeBase64<DriversGroupDto>(_driversReader, argumentStr);
            var response = _driversRepository.CreateGroupAndAssign(dto);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        private string CreateGroup(string argumentStr)
        {
            var dto = CustomSerializer.Instance.DeserializeBase64<DriversGroupDto>(_driversReader, argumentStr);
            var response = _driversRepository.CreateGroup(dto);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        private string UpdateGroup(string argumentStr)
        {
            var dto = CustomSerializer.Instance.DeserializeBase64<DriversGroupDto>(_driversReader, argumentStr);
            var response = _driversRepository.UpdateGroup(dto);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Mirrors DeleteDriver: an id goes in and an operation response comes out.
        /// </summary>
        private string DeleteGroup(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var response = _driversRepository.DeleteGroup(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// This is the only method that decodes with the scopes reader; like the other writes, its
        /// result leaves through the object-operations writer.
        /// </summary>
        private string AssignScopes(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectScopesAssignment>(_scopesReader, argumentStr);
            var response = _driversRepository.AssignScopes(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Reverse of AssignScopes: the id is decoded with the object-operations reader and the
        /// scope data is encoded with the scopes writer, so this reply uses the scopes format, not
        /// the drivers format.
        /// </summary>
        private string GetAssignedScopes(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var response = _driversRepository.GetAssignedScopes(request);
            return CustomSerializer.Instance.SerializeBase64(_scopesWriter, response);
        }

        /// <summary>
        /// Single-token read; the plural form below takes an ObjectIdsRequest. Both encode with the
        /// drivers writer.
        /// </summary>
        private string GetDriverToken(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetDriverToken(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        private string GetDriverTokens(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.GetDriverTokens(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Token creation decodes with the drivers reader and answers with the object-operations
        /// writer, the same split as CreateDriver.
        /// </summary>
        private string CreateDriverToken(string argumentStr)
        {
            var data = CustomSerializer.Instance.DeserializeBase64<DriverTokenDto>(_driversReader, argumentStr);
            var response = _driversRepository.CreateDriverToken(data);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Batch form: one DriverTokenDtoCollection goes in and one response comes back for the
        /// whole collection.
        /// </summary>
        private string CreateDriverTokens(string argumentStr)
        {
            var dto = CustomSerializer.Instance.DeserializeBase64<DriverTokenDtoCollection>(_driversReader, argumentStr);
            var response = _driversRepository.CreateDriverTokens(dto);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        private string DeleteDriverToken(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var response = _driversRepository.DeleteDriverToken(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        private string DeleteDriverTokens(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var response = _driversRepository.DeleteDriverTokens(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Decodes a DriverBindingUnitsCollection with the drivers reader and returns an operation
        /// response.
        /// </summary>
        private string SetDriverBindingUnits(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<DriverBindingUnitsCollection>(_driversReader, argumentStr);
            var response = _driversRepository.SetDriverBindingUnits(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Unlike the other writes, the check-in result is encoded with the drivers writer, so the
        /// reply uses the drivers format rather than the object-operations format.
        /// </summary>
        private string SaveDriverCheckIn(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<DriverCheckinUnitRequest>(_driversReader, argumentStr);
            var data = _driversRepository.SaveDriverCheckIn(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Both reset methods take one id and return their result through the object-operations
        /// writer, unlike SaveDriverCheckIn.
        /// </summary>
        private string ResetDriverCheckIn(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.ResetDriverCheckIn(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, data);
        }

        private string ResetUnitCheckIn(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driversRepository.ResetUnitCheckIn(request);
            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, data);
        }

        /// <summary>
        /// First of the three methods served by the sessions repository; the result still goes
        /// through the drivers writer.
        /// </summary>
        private string GetUnitDriverInfo(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var data = _driverSessionsRepository.GetUnitDriverInfo(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, data);
        }

        /// <summary>
        /// Decodes a UnitSessionRequest with the drivers reader and sends the query to the sessions
        /// repository.
        /// </summary>
        private string GetUnitSessions(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<UnitSessionRequest>(_driversReader, argumentStr);
            var result = _driverSessionsRepository.GetUnitSessions(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, result);
        }

        private string GetDriverSessions(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<DriverSessionRequest>(_driversReader, argumentStr);
            var result = _driverSessionsRepository.GetDriverSessions(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, result);
        }

        /// <summary>
        /// This device query is answered by the drivers repository, not by the sessions repository.
        /// </summary>
        private string GetDriversCurrentDevices(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            var result = _driversRepository.GetDriversCurrentDevices(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, result);
        }

        private string GetDriverDriversGroup(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);
            var result = _driversRepository.GetDriverDriversGroup(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, result);
        }

        /// <summary>
        /// Decodes a LicenseFiltrationDriversRequest with the drivers reader and encodes the
        /// preview with the drivers writer.
        /// </summary>
        private string GetLicensingDriverScopesPreview(string argumentStr)
        {
            var request = CustomSerializer.Instance.DeserializeBase64<LicenseFiltrationDriversRequest>(_driversReader, argumentStr);
            var result = _driversRepository.GetLicensingDriverScopesPreview(request);
            return CustomSerializer.Instance.SerializeBase64(_driversWriter, result);
        }
        #endregion
    }
}

using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Plugins.Core.Drivers.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Drivers
{
	/// <summary>
	/// One proxy serves both repository interfaces, so driver, group, token, check-in and session
	/// operations all go to one remote handler.
	/// </summary>
	public class DriverRepositoryProxy : IDriversRepository, IDriverSessionsRepository
	{
    
		#region Constructors
        /// <summary>
        /// Every Send passes this name as the handler, so the receiving side must answer under it;
        /// changing it redirects all operations at once.
        /// </summary>
        private const string Handler = "DriverRepository";
        private readonly ICommunicator _communicator;
        /// <summary>
        /// The writer is picked by argument type: the driver, group, token, check-in, binding,
        /// licensing and session DTOs go through this one, plain id requests go through the
        /// object-operations writer, and only the scope assignment uses the scopes writer.
        /// </summary>
        private readonly DriversWriter _driversWriter = new DriversWriter();
        private readonly DriversReader _driversReader = new DriversReader();
        private readonly ScopesWriter _scopesWriter = new ScopesWriter();
        private readonly ScopesReader _scopesReader = new ScopesReader();
       
        /// <summary>
        /// Reads every ObjectIdResponse, ObjectIdsResponse and ObjectOperationResponse result;
        /// driver-shaped results use the drivers reader, and only GetAssignedScopes uses the scopes
        /// reader.
        /// </summary>
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        public DriverRepositoryProxy(ICommunicator communicator)
        {
            // Rejecting null here means a misconfigured proxy fails at construction instead of on
            // its first remote call.
            if (communicator == null)
            {
                throw new ArgumentNullException("communicator");
            }
            _communicator = communicator;
        }
		#endregion

        //IDriversRepository
	    
            public DriversGroupDtoCollection GetAvailableDriverGroups()
            {
                // With no argument to serialize, the payload is null, and only the operation name
                // tells the handler what to return.
                var response = _communicator.Send(Handler, "GetAvailableDriverGroups", null);
                // No exception is caught anywhere in this class, so a failed send or an unreadable
                // reply reaches the caller as an exception.
                return CustomSerializer.Instance.DeserializeBase64<DriversGroupDtoCollection>(_driversReader, response);
            }
        
            public DriversCollection GetAvailableDrivers()
            {
                var response = _communicator.Send(Handler, "GetAvailableDrivers", null);
                return CustomSerializer.Instance.DeserializeBase64<DriversCollection>(_driversReader, response);
            }
        
            /// <summary>
            /// Unlike the id-based lookups, this request is a driver DTO, so the drivers writer
            /// encodes it.
            /// </summary>
            public GetSingleDriverResponse GetSingleDriverByToken(GetSingleDriverRequest request)
            {
                string request_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, request);
                var response = _communicator.Send(Handler, "GetSingleDriverByToken", request_base64);
                return CustomSerializer.Instance.DeserializeBase64<GetSingleDriverResponse>(_driversReader, response);
            }
        
            /// <summary>
            /// Mixed pairing: the argument is a plain id, so the object-operations writer encodes
            /// it, but the result is driver-shaped, so the drivers reader decodes it.
            /// </summary>
            public DriverAvailableUnitsCollection GetDriverAvailableUnits(ObjectIdRequest driverId)
            {
                string driverId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverId);
                var response = _communicator.Send(Handler, "GetDriverAvailableUnits", driverId_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverAvailableUnitsCollection>(_driversReader, response);
            }
        
            public DriverPreviewDtoCollection GetDriverPreviews(ObjectIdsRequest driverIds)
            {
                string driverIds_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverIds);
                var response = _communicator.Send(Handler, "GetDriverPreviews", driverIds_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverPreviewDtoCollection>(_driversReader, response);
            }
        
            public DriversCollection GetScopeDrivers(ObjectIdRequest scopeId)
            {
                string scopeId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, scopeId);
                var response = _communicator.Send(Handler, "GetScopeDrivers", scopeId_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriversCollection>(_driversReader, response);
            }
        
            public DriversCollection GetPositionDrivers(ObjectIdRequest positionId)
            {
                string positionId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, positionId);
                var response = _communicator.Send(Handler, "GetPositionDrivers", positionId_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriversCollection>(_driversReader, response);
            }
        
            /// <summary>
            /// The new driver is encoded with the drivers writer, and the returned identifier is
            /// decoded with the object-operations reader, the same pairing used by the other create
            /// and update calls.
            /// </summary>
            public ObjectIdResponse CreateDriver(DriverDto driver)
            {
                string driver_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, driver);
                var response = _communicator.Send(Handler, "CreateDriver", driver_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
            }
        
            public ObjectOperationResponse UpdateDriver(DriverDto driver)
            {
                string driver_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, driver);
                var response = _communicator.Send(Handler, "UpdateDriver", driver_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }
        
		
			public ObjectOperationResponse DeleteDriver(ObjectIdRequest driverId)
			{
				string driverId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverId);
                var response = _communicator.Send(Handler, "DeleteDriver", driverId_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
			}
		

		
			/// <summary>
			/// GetDrivers and GetDriversWithAssignedUnit take the same id list and return the same
			/// collection type, so only the operation name sent decides which result the handler
			/// builds.
			/// </summary>
			public DriverDtoCollection GetDrivers(ObjectIdsRequest driversIds)
			{
				string driversIds_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driversIds);
                var response = _communicator.Send(Handler, "GetDrivers", driversIds_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverDtoCollection>(_driversReader, response);
			}
		
			public DriverDtoCollection GetDriversWithAssignedUnit(ObjectIdsRequest driversIds)
			{
				string driversIds_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driversIds);
                var response = _communicator.Send(Handler, "GetDriversWithAssignedUnit", driversIds_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverDtoCollection>(_driversReader, response);
			}


        
            public DriverDto GetDriver(ObjectIdRequest driverId)
            {
                string driverId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverId);
                var response = _communicator.Send(Handler, "GetDriver", driverId_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverDto>(_driversReader, response);
            }
        
            public DriverDtoCollection GetGroupDrivers(ObjectIdRequest groupId)
            {
                string groupId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, groupId);
                var response = _communicator.Send(Handler, "GetGroupDrivers", groupId_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverDtoCollection>(_driversReader, response);
            }
        
            /// <summary>
            /// The argument is an ids request despite its name, and the employee dictionary comes
            /// back through the drivers reader.
            /// </summary>
            public EmployeeDtoDictionary GetMassGroupEmployees(ObjectIdsRequest groupId)
            {
                string groupId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, groupId);
                var response = _communicator.Send(Handler, "GetMassGroupEmployees", groupId_base64);
                return CustomSerializer.Instance.DeserializeBase64<EmployeeDtoDictionary>(_driversReader, response);
            }
        
            /// <summary>
            /// The result type is written with its full global path, and it is decoded with the
            /// object-operations reader, as in the other create calls.
            /// </summary>
            public global::Scout.Plugins.Core.ObjectOperations.ObjectIdResponse CreateGroupAndAssign(DriversGroupDto group)
            {
                string group_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, group);
                var response = _communicator.Send(Handler, "CreateGroupAndAssign", group_base64);
                return CustomSerializer.Instance.DeserializeBase64<global::Scout.Plugins.Core.ObjectOperations.ObjectIdResponse>(_objectRequestReader, response);
            }
        
            /// <summary>
            /// The payload and result match CreateGroupAndAssign, so only the operation name
            /// separates the two behaviours.
            /// </summary>
            public global::Scout.Plugins.Core.ObjectOperations.ObjectIdResponse CreateGroup(DriversGroupDto group)
            {
                string group_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, group);
                var response = _communicator.Send(Handler, "CreateGroup", group_base64);
                return CustomSerializer.Instance.DeserializeBase64<global::Scout.Plugins.Core.ObjectOperations.ObjectIdResponse>(_objectRequestReader, response);
            }
        
            public ObjectOperationResponse UpdateGroup(DriversGroupDto group)
            {
                string group_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, group);
                var response = _communicator.Send(Handler, "UpdateGroup", group_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }
        
            public ObjectOperationResponse DeleteGroup(ObjectIdRequest groupId)
            {
                string groupId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, groupId);
                var response = _communicator.Send(Handler, "DeleteGroup", groupId_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }
        
            /// <summary>
            /// This is the one call whose argument goes through the scopes writer.
            /// </summary>
            public ObjectOperationResponse AssignScopes(ObjectScopesAssignment request)
            {
                string request_base64 = CustomSerializer.Instance.SerializeBase64(_scopesWriter, request);
                var response = _communicator.Send(Handler, "AssignScopes", request_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }

        /// <summary>
        /// Its counterpart on the read side: the assigned scopes are decoded with the scopes
        /// reader, the only place that reader is used.
        /// </summary>
        public AssignedScopesResponse GetAssignedScopes(ObjectIdRequest groupId)
            {
                string groupId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, groupId);
                var response = _communicator.Send(Handler, "GetAssignedScopes", groupId_base64);
                return CustomSerializer.Instance.DeserializeBase64<AssignedScopesResponse>(_scopesReader, response);
            }



        
            public DriverTokenDto GetDriverToken(ObjectIdRequest driverTokenId)
            {
                string driverTokenId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverTokenId);
                var response = _communicator.Send(Handler, "GetDriverToken", driverTokenId_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverTokenDto>(_driversReader, response);
            }
        
            public DriverTokenDtoCollection GetDriverTokens(ObjectIdsRequest driverTokenIds)
            {
                string driverTokenIds_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverTokenIds);
                var response = _communicator.Send(Handler, "GetDriverTokens", driverTokenIds_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverTokenDtoCollection>(_driversReader, response);
            }
        
            public ObjectIdResponse CreateDriverToken(DriverTokenDto driverToken)
            {
                string driverToken_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, driverToken);
                var response = _communicator.Send(Handler, "CreateDriverToken", driverToken_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
            }
        
            /// <summary>
            /// The bulk create sends the whole token collection in one request and gets back an ids
            /// response instead of a single id.
            /// </summary>
            public ObjectIdsResponse CreateDriverTokens(DriverTokenDtoCollection driverTokens)
            {
                string driverTokens_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, driverTokens);
                var response = _communicator.Send(Handler, "CreateDriverTokens", driverTokens_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectIdsResponse>(_objectRequestReader, response);
            }
        
            public ObjectOperationResponse DeleteDriverToken(ObjectIdRequest driverTokenId)
            {
                string driverTokenId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverTokenId);
                var response = _communicator.Send(Handler, "DeleteDriverToken", driverTokenId_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }
        
            /// <summary>
            /// The plural delete sends an ids request under its own operation name, so one call
            /// removes several tokens.
            /// </summary>
            public ObjectOperationResponse DeleteDriverTokens(ObjectIdsRequest driverTokenId)
            {
                string driverTokenId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverTokenId);
                var response = _communicator.Send(Handler, "DeleteDriverTokens", driverTokenId_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }

		
            public ObjectOperationResponse SetDriverBindingUnits(DriverBindingUnitsCollection driversBindingUnitsIds)
            {
                string driversBindingUnitsIds_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, driversBindingUnitsIds);
                var response = _communicator.Send(Handler, "SetDriverBindingUnits", driversBindingUnitsIds_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }


        
            /// <summary>
            /// Unlike the other write operations, the result here is driver-specific, so it is read
            /// with the drivers reader, not the object-operations reader.
            /// </summary>
            public DriverCheckInCreationResponse SaveDriverCheckIn(DriverCheckinUnitRequest checkInRequest)
            {
                string checkInRequest_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, checkInRequest);
                var response = _communicator.Send(Handler, "SaveDriverCheckIn", checkInRequest_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriverCheckInCreationResponse>(_driversReader, response);
            }
        
            /// <summary>
            /// Both reset calls send only an id, one for a driver and one for a unit, and get back
            /// a generic operation result.
            /// </summary>
            public ObjectOperationResponse ResetDriverCheckIn(ObjectIdRequest driverId)
            {
                string driverId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverId);
                var response = _communicator.Send(Handler, "ResetDriverCheckIn", driverId_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }

            public ObjectOperationResponse ResetUnitCheckIn(ObjectIdRequest unitId)
            {
                string unitId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, unitId);
                var response = _communicator.Send(Handler, "ResetUnitCheckIn", unitId_base64);
                return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
            }

        /// <summary>
        /// Several driver ids go out in one request, and the devices collection is decoded with the
        /// drivers reader.
        /// </summary>
        public DriversCurrentDevicesCollectionDto GetDriversCurrentDevices(ObjectIdsRequest request)
            {
                string request_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, request);
                var response = _communicator.Send(Handler, "GetDriversCurrentDevices", request_base64);
                return CustomSerializer.Instance.DeserializeBase64<DriversCurrentDevicesCollectionDto>(_driversReader, response);
            }

        public DriversGroupDto GetDriverDriversGroup(ObjectIdRequest driverId)
        {
            string driverId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, driverId);
            var response = _communicator.Send(Handler, "GetDriverDriversGroup", driverId_base64);
            return CustomSerializer.Instance.DeserializeBase64<DriversGroupDto>(_driversReader, response);
        }

        /// <summary>
        /// The licensing filter is a driver DTO, so the drivers writer encodes it, even though the
        /// reply is a scopes preview collection.
        /// </summary>
        public DriverScopesPreviewDtoCollection GetLicensingDriverScopesPreview(LicenseFiltrationDriversRequest request)
        {
            var requestBase64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, request);
            var response = _communicator.Send(Handler, "GetLicensingDriverScopesPreview", requestBase64);
            return CustomSerializer.Instance.DeserializeBase64<DriverScopesPreviewDtoCollection>(_driversReader, response);
        }

        public DriverUnitSessionCollection GetDriverSessions(DriverSessionRequest request)
        {
            string request_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, request);
            // Session queries use the send overload with an explicit ten-minute timeout, so a slow
            // session search is not cut off by the wait the three-argument calls get.
            var response = _communicator.Send(Handler, "GetDriverSessions", request_base64, TimeSpan.FromMinutes(10));
            return CustomSerializer.Instance.DeserializeBase64<DriverUnitSessionCollection>(_driversReader, response);
        }
        
        /// <summary>
        /// Same timeout and result type as GetDriverSessions, but the request selects sessions by
        /// unit instead of by driver.
        /// </summary>
        public DriverUnitSessionCollection GetUnitSessions(UnitSessionRequest request)
        {
            string request_base64 = CustomSerializer.Instance.SerializeBase64(_driversWriter, request);
            var response = _communicator.Send(Handler, "GetUnitSessions", request_base64, TimeSpan.FromMinutes(10));
            return CustomSerializer.Instance.DeserializeBase64<DriverUnitSessionCollection>(_driversReader, response);
        }


        /// <summary>
        /// The unit id goes out through the object-operations writer, and the driver info comes
        /// back through the drivers reader.
        /// </summary>
        public DriverInfo GetUnitDriverInfo(ObjectIdRequest unitId)
        {
            var unitId_base64 = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, unitId);
            var response = _communicator.Send(Handler, "GetUnitDriverInfo", unitId_base64);
            return CustomSerializer.Instance.DeserializeBase64<DriverInfo>(_driversReader, response);

        }
	}
}

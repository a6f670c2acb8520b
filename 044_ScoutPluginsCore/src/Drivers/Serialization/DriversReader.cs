/*
 * Decodes driver, driver-group, token, check-in, session and employee messages from a
 * DeserializationStream into their DTO and request/response types. Each explicit ICustomReader
 * Read method is an entry point that hands a private field reader to ReadNullableClass, to
 * ReadNullableClassWithVersion, or calls the stream directly. The private readers consume fields
 * in a fixed sequence, so that sequence is the wire layout and must match whatever wrote the
 * bytes. Larger messages reuse the smaller readers: ReadDriverDto is nested in collections,
 * DriverInfo, GetSingleDriverResponse and the employee dictionary, so a change to it changes all
 * of them. The class has no fields, so nothing carries over from one read to the next.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Drivers.Serialization
{
    /// <summary>
    /// Implements ICustomReader once per message type; every Read is an explicit interface
    /// implementation, so it is reachable only through the matching ICustomReader&lt;T&gt;
    /// reference.
    /// </summary>
    public class DriversReader : ICustomReader<DriverDto>, ICustomReader<DriverDtoCollection>,
        ICustomReader<DriverPreviewDto>, ICustomReader<DriverPreviewDtoCollection>, ICustomReader<DriversGroupDto>,
        ICustomReader<DriversGroupDtoCollection>, ICustomReader<DriversCollection>, ICustomReader<DriverInfo>,
        ICustomReader<DriverTokenDto>, ICustomReader<DriverTokenDtoCollection>, ICustomReader<DriverAvailableUnitsCollection>,
        ICustomReader<DriverBindingUnitsCollection>, ICustomReader<GetSingleDriverRequest>,
        ICustomReader<GetSingleDriverResponse>, ICustomReader<DriverCheckinUnitRequest>, ICustomReader<DriverCheckInCreationResponse>,
        ICustomReader<DriverCheckinRequest>,
        ICustomReader<DriverUnitSession>, ICustomReader<DriverUnitSessionCollection>, ICustomReader<DriverSessionRequest>,
        ICustomReader<UnitSessionRequest>, ICustomReader<DriversCurrentDevicesCollectionDto>,
        ICustomReader<DriverScopesPreviewDto>, ICustomReader<DriverScopesPreviewDtoCollection>, ICustomReader<LicenseFiltrationDriversRequest>,
        ICustomReader<EmployeeDtoDictionary>
    {
        /// <summary>
        /// Most entry points follow this shape: the field-by-field body lives in a private reader,
        /// and ReadNullableClass is given that reader rather than the stream being read here
        /// directly.
        /// </summary>
        DriverDto ICustomReader<DriverDto>.Read(DeserializationStream stream)
        {            
            return stream.ReadNullableClass(ReadDriverDto);
        }

        DriverDtoCollection ICustomReader<DriverDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverDtoCollection);
        }

        DriverPreviewDto ICustomReader<DriverPreviewDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverPreviewDto);
        }

        DriverPreviewDtoCollection ICustomReader<DriverPreviewDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverPreviewDtoCollection);
        }

        DriversGroupDto ICustomReader<DriversGroupDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriversGroupDto);
        }

        DriversGroupDtoCollection ICustomReader<DriversGroupDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriversGroupDtoCollection);
        }

        /// <summary>
        /// Unlike most entry points, this one is not wrapped in ReadNullableClass and always builds
        /// a new instance: the CanAddGroups boolean comes first, then the group array, whose
        /// elements use the same layout as a single DriversGroupDto.
        /// </summary>
        DriversCollection ICustomReader<DriversCollection>.Read(DeserializationStream stream)
        {
            return new DriversCollection
            {
                CanAddGroups = stream.ReadBoolean(),
                Groups = stream.ReadNullableArray(ReadDriversGroupDto)
            };
        }

        DriverInfo ICustomReader<DriverInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverInfo);
        }

        DriverTokenDto ICustomReader<DriverTokenDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTokenDto);
        }

        DriverTokenDtoCollection ICustomReader<DriverTokenDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverTokenDtoCollection);
        }

        DriverAvailableUnitsCollection ICustomReader<DriverAvailableUnitsCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverAvailableUnits);
        }

        DriverBindingUnitsCollection ICustomReader<DriverBindingUnitsCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverBindingUnitsCollection);
        }

        /// <summary>
        /// Also read without a nullable wrapper, so a DriverCheckinUnitRequest is always returned;
        /// the layout is driver id, unit id, then the timestamp.
        /// </summary>
        DriverCheckinUnitRequest ICustomReader<DriverCheckinUnitRequest>.Read(DeserializationStream stream)
        {
            var driverId = stream.ReadInt32();
            var unitId = stream.ReadInt32();
            var dateTime= stream.ReadDateTime();
            return new DriverCheckinUnitRequest { DriverId = driverId, UnitId = unitId, DateTime = dateTime };
        }

        DriverCheckInCreationResponse ICustomReader<DriverCheckInCreationResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverCheckInCreationResponse);
        }

        DriverCheckinRequest ICustomReader<DriverCheckinRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverCheckin);
        }

        /// <summary>
        /// Layout is timestamp, device id, then token string; swapping these reads would
        /// misinterpret the bytes of the following fields.
        /// </summary>
        private static DriverCheckinRequest ReadDriverCheckin(DeserializationStream stream)
        {
            var dateTime = stream.ReadDateTime();
            var deviceId = stream.ReadDeviceId();
            var token = stream.ReadString();
            return new DriverCheckinRequest { TimeStamp = dateTime, DeviceId = deviceId, Token = token };
        }

        private static DriverDto ReadDriverDto(DeserializationStream stream)
        {
            // Object initializer assignments run in the order written, so the order of these
            // property lines is the wire order; moving one line moves where that field is expected
            // in the stream.
            var driverDto =  new DriverDto
            {
                Id = stream.ReadInt32(),
                AdditionalPhoneNumber = stream.ReadString(),
                Address = stream.ReadString(),
                Category = stream.ReadByte(),
                Class = stream.ReadByte(),
                DrivingLicenseNumber = stream.ReadString(),
                FirstName = stream.ReadString(),
                GroupId = stream.ReadInt32(),
                LastName = stream.ReadString(),
                MainPhoneNumber = stream.ReadString(),
                PassportData = stream.ReadString(),
                PatronimicName = stream.ReadString(),
                Photo = stream.ReadByteArray(),
                Position = stream.ReadString(),
                EmployeeNumber = stream.ReadString(),
                TeamName = stream.ReadString(),
                Email = stream.ReadString(),
                AlternativeTokens = stream.ReadArray(stream.ReadInt32)
               
            };
            // DateOfBirth and TokenId each follow a boolean presence flag; when the flag is false
            // nothing more is consumed for that field and the property keeps its default value.
            if (stream.ReadBoolean()){ driverDto.DateOfBirth = stream.ReadDateTime();}
            if (stream.ReadBoolean()) {driverDto.TokenId = stream.ReadInt32();}
            // The last two fields use ReadNullable instead of explicit flags, and they come after
            // the two flagged fields, so they must stay after them.
            driverDto.AssignedUnitId = stream.ReadNullable(stream.ReadInt32);
            driverDto.AssignedDate = stream.ReadNullable(stream.ReadDateTime);
            return driverDto;
        }

        private static DriverPreviewDto ReadDriverPreviewDto(DeserializationStream stream)
        {
            return new DriverPreviewDto
            {
                DriverId = stream.ReadInt32(),
                FirstName = stream.ReadString(),
                LastName = stream.ReadString(),
                PatronymicName = stream.ReadString()
            };
        }

        /// <summary>
        /// Each array element is decoded by ReadDriverDto, so any change to the single-driver
        /// layout applies to every element here as well.
        /// </summary>
        private static DriverDtoCollection ReadDriverDtoCollection(DeserializationStream stream)
        {
            return new DriverDtoCollection { DriversDtos = stream.ReadNullableArray(ReadDriverDto) };
        }

        private static DriverPreviewDtoCollection ReadDriverPreviewDtoCollection(DeserializationStream stream)
        {
            return new DriverPreviewDtoCollection { Drivers = stream.ReadNullableArray(ReadDriverPreviewDto) };
        }

        /// <summary>
        /// Layout: id, company id, name, description, count, id array, role; DriversCount is read
        /// as its own field and is not derived from the length of DriverIds.
        /// </summary>
        private static DriversGroupDto ReadDriversGroupDto(DeserializationStream stream)
        {
            return new DriversGroupDto
            {
                Id = stream.ReadInt32(),
                CompanyId = stream.ReadInt32(),
                Name = stream.ReadString(),
                Description = stream.ReadString(),
                DriversCount = stream.ReadInt32(),
                DriverIds = stream.ReadArray(stream.ReadInt32),
                Role = (PositionRole) stream.ReadInt32()
            };
        }

        private static DriversGroupDtoCollection ReadDriversGroupDtoCollection(DeserializationStream stream)
        {
            return new DriversGroupDtoCollection { DriversGroupDtos = stream.ReadNullableArray(ReadDriversGroupDto) };
        }

        /// <summary>
        /// A single Int32 comes first and the unit id array follows;
        /// ReadDriverBindingUnitsCollection below has the same shape with a driver id in front.
        /// </summary>
        private static DriverAvailableUnitsCollection ReadDriverAvailableUnits(DeserializationStream stream)
        {
            var assignedUnitId = stream.ReadInt32();
            var units = stream.ReadArray(stream.ReadInt32);
            return new DriverAvailableUnitsCollection
            {
                AssignedUnitId = assignedUnitId,
                Units = units
            };
        }

        private static DriverBindingUnitsCollection ReadDriverBindingUnitsCollection(DeserializationStream stream)
        {
            var driverId = stream.ReadInt32();
            var units = stream.ReadArray(stream.ReadInt32);
            return new DriverBindingUnitsCollection
            {
                DriverId = driverId,
                Units = units
            };
        }

        private static DriverTokenDto ReadTokenDto(DeserializationStream stream)
        {
            int id = stream.ReadInt32();
            var tokenSystemId = stream.ReadGuid();
            var data = stream.ReadString();
            // The fourth Int32 is read only to move the stream past it; its value is not stored on
            // the DTO, but the read keeps the next message aligned.
            stream.ReadInt32();

            return new DriverTokenDto { Id = id, TokenSystemId = tokenSystemId, Data = data };
        }

        private static DriverTokenDtoCollection ReadDriverTokenDtoCollection(DeserializationStream stream)
        {
            return new DriverTokenDtoCollection { DriverTokenDtos = stream.ReadNullableArray(ReadTokenDto) };
        }

        /// <summary>
        /// The driver body is itself nullable here, so a DriverInfo can carry a null Driver while
        /// still reading the token id that follows.
        /// </summary>
        private static DriverInfo ReadDriverInfo(DeserializationStream stream)
        {
            var driver = stream.ReadNullableClass(ReadDriverDto);
            var tokenId = stream.ReadNullable(stream.ReadInt32);

            return new DriverInfo { Driver = driver, TokenId = tokenId };
        }

        /// <summary>
        /// Layout: success flag, error text, then a nullable creation time.
        /// </summary>
        private static DriverCheckInCreationResponse ReadDriverCheckInCreationResponse(DeserializationStream stream)
        {
            var isSuccess = stream.ReadBoolean();
            var errorText =  stream.ReadString();
            var creationDateTime =  stream.ReadNullable(stream.ReadDateTime);
            return new DriverCheckInCreationResponse { IsSuccess = isSuccess, ErrorText = errorText, CreationDateTime = creationDateTime};

        }

        DriverSessionRequest ICustomReader<DriverSessionRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriversSessionsRequest);
        }

        private DriverSessionRequest ReadDriversSessionsRequest(DeserializationStream stream)
        {
            // The id array is wrapped in ReadNullableClass through a lambda that captures stream;
            // the date range is read afterwards in every case.
            var driversIds = stream.ReadNullableClass(() => stream.ReadArray(stream.ReadInt32));
            var range = stream.ReadDateTimeRange();
            return new DriverSessionRequest(driversIds, range);
        }

        UnitSessionRequest ICustomReader<UnitSessionRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitsSessionsRequest);
        }

        /// <summary>
        /// Same layout as ReadDriversSessionsRequest, but the ids are passed on as unit ids.
        /// </summary>
        private UnitSessionRequest ReadUnitsSessionsRequest(DeserializationStream stream)
        {
            var unitsIds = stream.ReadNullableClass(() => stream.ReadArray(stream.ReadInt32));
            var range = stream.ReadDateTimeRange();

            return new UnitSessionRequest(unitsIds, range);
        }

        DriverUnitSession ICustomReader<DriverUnitSession>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverUnitSession);
        }

        /// <summary>
        /// Both the driver id and unit id are nullable, so a session may have either side absent;
        /// the range is read afterwards in every case.
        /// </summary>
        private DriverUnitSession ReadDriverUnitSession(DeserializationStream stream)
        {
            var driverId = stream.ReadNullable(stream.ReadInt32);
            var unitId = stream.ReadNullable(stream.ReadInt32);
            var dateTimeRange = stream.ReadDateTimeRange();
            return new DriverUnitSession(driverId, unitId, dateTimeRange);
        }

        DriverUnitSessionCollection ICustomReader<DriverUnitSessionCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverUnitSessionCollection);
        }

        private DriverUnitSessionCollection ReadDriverUnitSessionCollection(DeserializationStream stream)
        {
            // Sessions are read with ReadArray and the same per-session reader the single
            // DriverUnitSession entry point uses.
            var sessions = stream.ReadArray(ReadDriverUnitSession);
            // If ReadArray yields null, an empty array is substituted so the collection is never
            // constructed with null.
            return new DriverUnitSessionCollection(sessions ?? new DriverUnitSession[0]);
        }

        

        DriversCurrentDevicesCollectionDto ICustomReader<DriversCurrentDevicesCollectionDto>.Read(
            DeserializationStream stream)
        {
            // This message is versioned: ReadNullableClassWithVersion passes a version byte to the
            // reader along with the stream.
            return stream.ReadNullableClassWithVersion(ReadDriversCurrentDevicesCollectionDto);
        }

        private DriversCurrentDevicesCollectionDto ReadDriversCurrentDevicesCollectionDto(DeserializationStream stream, byte version)
        {
            // Only version 1 is understood; any other version throws SerializationException
            // instead of guessing a layout.
            if (version == 1)
            {
                return ReadDriversCurrentDevicesCollectionDtoV1(stream);
            }
            throw new SerializationException("Uknown version of DriversCurrentDevicesCollectionDto");
        }

        private DriversCurrentDevicesCollectionDto ReadDriversCurrentDevicesCollectionDtoV1(DeserializationStream stream)
        {
            var devicesDtos = stream.ReadNullableArray(ReadDriverCurrentDeviceDtoV1);
            return new DriversCurrentDevicesCollectionDto
            {
                DriversDevices = devicesDtos
            };
        }

        private DriverCurrentDeviceDto ReadDriverCurrentDeviceDtoV1(DeserializationStream stream)
        {
            // Locals fix the read order as driver id, device id, error code, unit id, which
            // differs from the property order in the initializer below; keep the locals in this
            // order.
            var driverId = stream.ReadInt32();
            var deviceId = stream.ReadNullable(stream.ReadDeviceId);
            // The error code arrives as a nullable byte and is cast to the nullable enum, so null
            // means no error code was sent.
            var error = (DriversCurrentDeviceErrorCode?) stream.ReadNullable(stream.ReadByte);
            var unitId = stream.ReadNullable(stream.ReadInt32);

            return new DriverCurrentDeviceDto
            {
                DeviceId = deviceId,
                DriverId = driverId,
                ErrorCode = error,
                UnitId = unitId
            };
        }

        LicenseFiltrationDriversRequest ICustomReader<LicenseFiltrationDriversRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseFiltrationDriversRequest);
        }

        /// <summary>
        /// Four values in order: parent scope id as Int32, filter as one byte cast to
        /// DriverLicenseFilter, a Guid array, then one more Guid.
        /// </summary>
        private static LicenseFiltrationDriversRequest ReadLicenseFiltrationDriversRequest(DeserializationStream stream)
        {
            var parentScopeId = stream.ReadInt32();
            var filter = (DriverLicenseFilter) stream.ReadByte();
            var categories = stream.ReadArray(str => str.ReadGuid());
            var checkDate = stream.ReadGuid();
            return new LicenseFiltrationDriversRequest(parentScopeId, filter,categories, checkDate);
        }

        DriverScopesPreviewDto ICustomReader<DriverScopesPreviewDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverScopesPreviewDto);
        }

        /// <summary>
        /// Same leading layout as ReadDriverPreviewDto (id and three names) followed by an Int32
        /// array of scope ids.
        /// </summary>
        private static DriverScopesPreviewDto ReadDriverScopesPreviewDto(DeserializationStream stream)
        {
            return new DriverScopesPreviewDto
            {
                DriverId = stream.ReadInt32(),
                FirstName = stream.ReadString(),
                LastName = stream.ReadString(),
                PatronymicName = stream.ReadString(),
                ScopesId = stream.ReadArray(stream.ReadInt32)
                    };
        }

        DriverScopesPreviewDtoCollection ICustomReader<DriverScopesPreviewDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverScopesPreviewDtoCollection);
        }

        private static DriverScopesPreviewDtoCollection ReadDriverScopesPreviewDtoCollection(
            DeserializationStream stream)
        {
            return new DriverScopesPreviewDtoCollection
            {
                DriverPreviews = stream.ReadNullableArray(ReadDriverScopesPreviewDto)
            };
        }

        GetSingleDriverRequest ICustomReader<GetSingleDriverRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGetSingleDriverRequestVersion);
        }

        /// <summary>
        /// Version 1 is the only accepted version; others throw SerializationException.
        /// </summary>
        private GetSingleDriverRequest ReadGetSingleDriverRequestVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadGetSingleDriverRequestV1(stream);
            }
            throw new SerializationException("Unknown version of GetSingleDriverRequest.");
        }

        private GetSingleDriverRequest ReadGetSingleDriverRequestV1(DeserializationStream stream)
        {
            // Version 1 carries only a single string, passed to the constructor.
            return new GetSingleDriverRequest(stream.ReadString());
        }

        GetSingleDriverResponse ICustomReader<GetSingleDriverResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadGetSingleDriverResponseVersion);
        }

        private GetSingleDriverResponse ReadGetSingleDriverResponseVersion(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadGetSingleDriverResponseV1(stream);
            
            throw new SerializationException("Unknown version of GetSingleDriverResponse.");
        }

        private GetSingleDriverResponse ReadGetSingleDriverResponseV1(DeserializationStream stream)
        {
            // The driver and its group are each independently nullable, followed by an optional
            // error code byte; a response can therefore carry a driver, an error, or both as sent.
            var driverDto = stream.ReadNullableClass(ReadDriverDto);
            var driversGroupDto = stream.ReadNullableClass(ReadDriversGroupDto);
            var error = (GetSingleDriverErrorCode?) stream.ReadNullable(stream.ReadByte);
            return new GetSingleDriverResponse(driverDto, driversGroupDto, error);

        }

        EmployeeDtoDictionary ICustomReader<EmployeeDtoDictionary>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadEmployeeDtoDictionary);
        }

        /// <summary>
        /// Only version 1 is accepted; the exception text includes the received version number.
        /// </summary>
        private static EmployeeDtoDictionary ReadEmployeeDtoDictionary(DeserializationStream stream, byte version)
        {
            if (version == 1) return ReadEmployeeDtoDictionaryV1(stream);
            throw new SerializationException($"Неизвестная версия EmployeeDtoDictionary ({version})");
        }

        private static EmployeeDtoDictionary ReadEmployeeDtoDictionaryV1(DeserializationStream stream)
        {
            // The payload is a sequence of (company id, driver array) pairs, read by
            // ReadEmployeeByGroupsV1.
            var companyIdGroupsPairs = stream.ReadArray(ReadEmployeeByGroupsV1);

            // The capacity is the pair count, so building the dictionary does not grow it while
            // filling.
            var dictionary = new Dictionary<int, DriverDto[]>(companyIdGroupsPairs.Length);
            foreach (var pair in companyIdGroupsPairs)
            {
                // Indexer assignment means a repeated company id overwrites the earlier entry
                // instead of throwing: pairs (5,[a]) then (5,[b]) leave dictionary[5] = [b].
                dictionary[pair.Key] = pair.Value;
            }
            return new EmployeeDtoDictionary(dictionary);
        }

        /// <summary>
        /// Layout per pair: company id as Int32, then a nullable DriverDto array, so a company may
        /// map to null.
        /// </summary>
        private static KeyValuePair<int, DriverDto[]> ReadEmployeeByGroupsV1(DeserializationStream stream)
        {
            var companyId = stream.ReadInt32();
            var value = stream.ReadNullableArray(ReadDriverDto);
            return new KeyValuePair<int, DriverDto[]>(companyId, value);
        }
    }
}

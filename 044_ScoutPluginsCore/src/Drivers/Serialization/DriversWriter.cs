/*
 * Serializes the drivers module's DTOs, requests and responses into a SerializationStream, with
 * one public Write overload per supported type. Each overload picks an envelope and passes a
 * private helper that writes the fields in a fixed order. The envelope is usually
 * WriteNullableClass, sometimes the versioned WriteNullableClassWithVersion, and sometimes none.
 * Helpers reuse one another, so a DriverDto or group record has the same layout whether it stands
 * alone, sits in a collection, or is nested in DriverInfo or GetSingleDriverResponse. The class
 * has no instance fields, only constants.
 */
using System;
using JetBrains.Annotations;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Drivers.DriverCheckin;

namespace Scout.Plugins.Core.Drivers.Serialization
{
    public class DriversWriter:
           ICustomWriter<DriverDto>,
           ICustomWriter<DriverDtoCollection>,
           ICustomWriter<DriverPreviewDto>,
           ICustomWriter<DriverPreviewDtoCollection>,
           ICustomWriter<DriversGroupDto>,
           ICustomWriter<DriversGroupDtoCollection>,
           ICustomWriter<DriversCollection>,
           ICustomWriter<DriverInfo>,
           ICustomWriter<DriverTokenDto>,
           ICustomWriter<DriverTokenDtoCollection>,
           ICustomWriter<DriverAvailableUnitsCollection>,
           ICustomWriter<DriverBindingUnitsCollection>,
           ICustomWriter<GetSingleDriverRequest>, 
           ICustomWriter<GetSingleDriverResponse>, 
           ICustomWriter<DriverCheckinUnitRequest>,
           ICustomWriter<DriverCheckInCreationResponse>,
           ICustomWriter<DriverCheckinRequest>,
           ICustomWriter<DriverUnitSession>,
           ICustomWriter<DriverUnitSessionCollection>,
           ICustomWriter<DriverSessionRequest>,
           ICustomWriter<UnitSessionRequest>,
           ICustomWriter<DriversCurrentDevicesCollectionDto>,
           ICustomWriter<DriverScopesPreviewDto>,
           ICustomWriter<DriverScopesPreviewDtoCollection>, 
           ICustomWriter<LicenseFiltrationDriversRequest>, 
           ICustomWriter<EmployeeDtoDictionary>
    {
        /// <summary>
        /// Version byte for DriversCurrentDevicesCollectionDto and EmployeeDtoDictionary records.
        /// The GetSingleDriver request and response carry their own constants, so each can be
        /// raised without changing the others.
        /// </summary>
        public const byte Version = 1;
        public const byte GetSingleDriverRequestVersion = 1;
        public const byte GetSingleDriverResponseVersion = 1;

        /// <summary>
        /// The nullable-class envelope lets a null DriverDto be written without dereferencing it.
        /// Non-null values go on to WriteDriverDto.
        /// </summary>
        public void Write(SerializationStream stream, [CanBeNull] DriverDto data)
        {
            stream.WriteNullableClass(data, WriteDriverDto);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteDriverDtoCollection);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverPreviewDto data)
        {
            stream.WriteNullableClass(data, WriteDriverPreviewDto);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverPreviewDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteDriverPreviewDtoCollection);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriversGroupDto data)
        {
            stream.WriteNullableClass(data, WriteDriverGroupDto);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriversGroupDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteDriversGroupDtoCollection);
        }

        /// <summary>
        /// There is no envelope here: data is dereferenced directly, so a null DriversCollection
        /// throws. The output starts with the CanAddGroups flag, followed by the groups array in
        /// WriteDriverGroupDto layout.
        /// </summary>
        public void Write(SerializationStream stream, DriversCollection data)
        {
            stream.Write(data.CanAddGroups);
            stream.WriteNullableArray(data.Groups, WriteDriverGroupDto);
        }

        [CanBeNull]
        public void Write(SerializationStream stream, DriverCheckinRequest data)
        {
            stream.WriteNullableClass(data, WriteDriverCheckin);
        }

        /// <summary>
        /// The record is timestamp, device id and token, in that order, and a reader must take them
        /// in the same sequence.
        /// </summary>
        private static void WriteDriverCheckin(SerializationStream stream, DriverCheckinRequest data)
        {
            stream.Write(data.TimeStamp);
            stream.Write(data.DeviceId);
            stream.Write(data.Token);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverInfo data)
        {
            stream.WriteNullableClass(data, WriteDriverInfo);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverTokenDto data)
        {
            stream.WriteNullableClass(data, WriteTokenDto);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverTokenDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteTokenDtoCollection);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverAvailableUnitsCollection data)
        {
            stream.WriteNullableClass(data, WriteDriverAvailableUnitsCollection);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverBindingUnitsCollection data)
        {
            stream.WriteNullableClass(data, WriteDriverBindingUnitsCollection);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverCheckinUnitRequest data)
        {
            stream.Write(data.DriverId);
            stream.Write(data.UnitId);
            stream.Write(data.DateTime);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverCheckInCreationResponse data)
        {
            stream.WriteNullableClass(data, WriteDriverCheckInCreationResponse);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverCheckinDto data)
        {
            stream.WriteNullableClass(data, WriteDriverCheckInDto);
        }

        /// <summary>
        /// WriteNullableArray handles the array as a whole, and each element also gets its own
        /// nullable-class envelope, so null entries inside the array can be written too.
        /// </summary>
        public void Write(SerializationStream stream, [CanBeNull] DriverCheckinDto[] data)
        {
            stream.WriteNullableArray(data, (str, dto) => str.WriteNullableClass(dto, WriteDriverCheckInDto));
        }

        /// <summary>
        /// Field order is the wire format. A reader must consume Id, the string and contact fields,
        /// GroupId, the alternative tokens and the optional tail in exactly this sequence.
        /// Inserting or reordering fields changes the layout of every record that embeds a
        /// DriverDto.
        /// </summary>
        private static void WriteDriverDto(SerializationStream stream, DriverDto data)
        {
            stream.Write(data.Id);
            stream.Write(data.AdditionalPhoneNumber);
            stream.Write(data.Address);
            stream.Write(data.Category);
            stream.Write(data.Class);
            stream.Write(data.DrivingLicenseNumber);
            stream.Write(data.FirstName);
            stream.Write(data.GroupId);
            stream.Write(data.LastName);
            stream.Write(data.MainPhoneNumber);
            stream.Write(data.PassportData);
            stream.Write(data.PatronimicName);
            stream.Write(data.Photo);
            stream.Write(data.Position);
            stream.Write(data.EmployeeNumber);
            stream.Write(data.TeamName);
            stream.Write(data.Email);
            // A null AlternativeTokens is replaced by an empty array, so a null list and an empty
            // list are both written as length 0.
            stream.WriteArray(data.AlternativeTokens ?? new int[]{}, stream.Write);
            // DateOfBirth and TokenId are encoded by hand: a bool presence flag, then the value
            // only when the flag is true. For example, a missing birth date writes just false.
            stream.Write(data.DateOfBirth.HasValue);
            if (data.DateOfBirth.HasValue)
            {
                stream.Write(data.DateOfBirth.Value);
            }
            stream.Write(data.TokenId.HasValue);
            if (data.TokenId.HasValue)
            {
                stream.Write(data.TokenId.Value);
            }
            // The assigned unit and date go through the stream's WriteNullable helper rather than
            // the hand-written flag pattern above.
            stream.WriteNullable(data.AssignedUnitId, stream.Write);
            stream.WriteNullable(data.AssignedDate, stream.Write);
        }

        private static void WriteDriverPreviewDto(SerializationStream stream, DriverPreviewDto data)
        {
            stream.Write(data.DriverId);
            stream.Write(data.FirstName);
            stream.Write(data.LastName);
            stream.Write(data.PatronymicName);
        }

        private static void WriteDriverDtoCollection(SerializationStream stream, DriverDtoCollection data)
        {
            stream.WriteNullableArray(data.DriversDtos, WriteDriverDto);
        }

        private static void WriteDriverPreviewDtoCollection(SerializationStream stream, DriverPreviewDtoCollection data)
        {
            stream.WriteNullableArray(data.Drivers, WriteDriverPreviewDto);
        }

        /// <summary>
        /// Shared by the standalone group writer, DriversCollection, DriversGroupDtoCollection and
        /// GetSingleDriverResponse, so changing it changes all four layouts.
        /// </summary>
        private static void WriteDriverGroupDto(SerializationStream stream, DriversGroupDto group)
        {
            stream.Write(group.Id);
            stream.Write(group.CompanyId);
            stream.Write(group.Name);
            stream.Write(group.Description);
            stream.Write(group.DriversCount);
            // DriverIds goes through WriteArray, whereas the group collections use
            // WriteNullableArray.
            stream.WriteArray(group.DriverIds, stream.Write);
            // Role is cast to byte and then widened to Int32, so it takes four bytes on the
            // stream. A role with underlying value 3 is written as the Int32 3.
            stream.Write((Int32) (byte) group.Role);
        }

        private static void WriteDriversGroupDtoCollection(SerializationStream stream, DriversGroupDtoCollection data)
        {
            stream.WriteNullableArray(data.DriversGroupDtos, WriteDriverGroupDto);
        }

        private static void WriteTokenDto(SerializationStream stream, DriverTokenDto token)
        {
            stream.Write(token.Id);
            stream.Write(token.TokenSystemId);
            stream.Write(token.Data);
            // Every token record ends with this constant Int32 0, whatever the token holds, and a
            // reader must consume it after Data.
            stream.Write(0);
        }

        private static void WriteTokenDtoCollection(SerializationStream stream, DriverTokenDtoCollection data)
        {
            stream.WriteNullableArray(data.DriverTokenDtos, WriteTokenDto);
        }

        private static void WriteDriverAvailableUnitsCollection(SerializationStream stream, DriverAvailableUnitsCollection data)
        {
            // AssignedUnitId is written before the unit list.
            stream.Write(data.AssignedUnitId);
            stream.WriteArray(data.Units, stream.Write);
        }

        private static void WriteDriverBindingUnitsCollection(SerializationStream stream, DriverBindingUnitsCollection data)
        {
            stream.Write(data.DriverId);
            stream.WriteArray(data.Units, stream.Write);
        }

        /// <summary>
        /// Driver reuses the DriverDto layout inside its own nullable envelope, followed by the
        /// optional token id.
        /// </summary>
        private static void WriteDriverInfo(SerializationStream stream, DriverInfo driverInfo)
        {
            stream.WriteNullableClass(driverInfo.Driver, WriteDriverDto);
            stream.WriteNullable(driverInfo.TokenId, stream.Write);
        }

        /// <summary>
        /// IsSuccess and ErrorText are written on every call, while CreationDateTime may be absent.
        /// </summary>
        private static void WriteDriverCheckInCreationResponse(SerializationStream stream, DriverCheckInCreationResponse data)
        {
            stream.Write(data.IsSuccess);
            stream.Write(data.ErrorText);
            stream.WriteNullable(data.CreationDateTime, stream.Write);
        }

        /// <summary>
        /// Both DriverCheckinDto overloads above emit this unversioned layout, whereas
        /// DriverCheckinWriter wraps its record in a version byte.
        /// </summary>
        private static void WriteDriverCheckInDto(SerializationStream stream, DriverCheckinDto data)
        {
            stream.Write(data.Id);
            stream.WriteNullable(data.TerminalId, stream.Write);
            stream.WriteNullable(data.TokenId, stream.Write);
            stream.WriteNullable(data.DriverId, stream.Write);
            stream.WriteNullable(data.UnitId, stream.Write);
            stream.Write(data.TimeStamp);
        }

        [CanBeNull]
        public void Write(SerializationStream stream, DriverUnitSession data)
        {
            stream.WriteNullableClass(data, WriteDriverUnitSession);
        }

        [CanBeNull]
        public void Write(SerializationStream stream, DriverUnitSessionCollection data)
        {
            stream.WriteNullableClass(data, WriteUnitSessionCollection);
        }

        /// <summary>
        /// Unlike the other collections, a null Sessions array is swapped for an empty one and
        /// written with WriteArray instead of WriteNullableArray.
        /// </summary>
        private static void WriteUnitSessionCollection(SerializationStream stream, DriverUnitSessionCollection data)
        {
            stream.WriteArray(data.Sessions ?? new DriverUnitSession[] {}, WriteDriverUnitSession);
        }

        private static void WriteDriverUnitSession(SerializationStream stream, DriverUnitSession session)
        {
            // The driver and unit ids are each optional. The Period follows through the stream's
            // own Write overload for its type.
            stream.WriteNullable(session.DriverId, stream.Write);
            stream.WriteNullable(session.UnitId, stream.Write);
            stream.Write(session.Period);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverSessionRequest data)
        {
            stream.WriteNullableClass(data, WriteDriversSessionsRequest);
        }

        private static void WriteDriversSessionsRequest(SerializationStream stream, DriverSessionRequest request)
        {
            // The id array sits in its own nullable envelope, and the lambda writes through the
            // stream captured from the method parameter. The date range follows whether or not ids
            // were present.
            stream.WriteNullableClass(request.DriverIds, ids => stream.WriteArray(ids, stream.Write));
            stream.Write(request.DateTimeRange);
        }

        public void Write(SerializationStream stream, [CanBeNull] UnitSessionRequest data)
        {
            stream.WriteNullableClass(data, WriteUnitsSessionsRequest);
        }

        private static void WriteUnitsSessionsRequest(SerializationStream stream, UnitSessionRequest request)
        {
            // Same layout as the driver sessions request, with unit ids in place of driver ids.
            stream.WriteNullableClass(request.UnitsIds, ids => stream.WriteArray(ids, stream.Write));
            stream.Write(request.DateTimeRange);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriversCurrentDevicesCollectionDto data)
        {
            // Versioned envelope using the shared Version constant. The V1 helper defines the
            // per-device layout written under that version.
            stream.WriteNullableClassWithVersion(data, Version, WriteDriverCurrentDeviceCollectionDto);
        }

        private void WriteDriverCurrentDeviceCollectionDto(SerializationStream stream, DriversCurrentDevicesCollectionDto data)
        {
            // Each device record is written by WriteDriverCurrentDeviceDtoV1, so the collection's
            // layout changes whenever that helper does.
            stream.WriteNullableArray(data.DriversDevices, WriteDriverCurrentDeviceDtoV1);
        }

        private void WriteDriverCurrentDeviceDtoV1(SerializationStream stream, [NotNull] DriverCurrentDeviceDto data)
        {
            stream.Write(data.DriverId);
            stream.WriteNullable(data.DeviceId, stream.Write);
            // A null ErrorCode stays null. Otherwise the enum is cast to byte, so an error code
            // with underlying value 2 is written as the byte 2.
            stream.WriteNullable(data.ErrorCode == null ? (byte?)null : (byte)data.ErrorCode, stream.Write);
            stream.WriteNullable(data.UnitId, stream.Write);
        }

        public void Write(SerializationStream stream, [CanBeNull] LicenseFiltrationDriversRequest data)
        {
            stream.WriteNullableClass(data, WriteLicenseFiltrationDriversRequest);
        }

        private static void WriteLicenseFiltrationDriversRequest(SerializationStream stream, [NotNull] LicenseFiltrationDriversRequest data)
        {
            stream.Write(data.ScopeId);
            // The filter enum is stored as a single byte, and the extension id array follows it,
            // before LicenseBindingId.
            stream.Write((byte)data.DriverLicenseFilter);
            stream.WriteArray(data.ExtensionIds, (str, item) => str.Write(item));
            stream.Write(data.LicenseBindingId);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverScopesPreviewDto data)
        {
            stream.WriteNullableClass(data, WriteDriverScopesPreviewDto);
        }

        private void WriteDriverScopesPreviewDto(SerializationStream stream, DriverScopesPreviewDto data)
        {
            stream.Write(data.DriverId);
            stream.Write(data.FirstName);
            stream.Write(data.LastName);
            stream.Write(data.PatronymicName);
            // Each preview is the driver id, three name strings, then the scope id array.
            stream.WriteArray(data.ScopesId, stream.Write);
        }

        public void Write(SerializationStream stream, [CanBeNull] DriverScopesPreviewDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteDriverScopesPreviewDtoCollection);
        }

        private void WriteDriverScopesPreviewDtoCollection(SerializationStream stream, DriverScopesPreviewDtoCollection data)
        {
            stream.WriteNullableArray(data.DriverPreviews, WriteDriverScopesPreviewDto);
        }

        public void Write(SerializationStream stream, [CanBeNull] GetSingleDriverRequest data)
        {
            // Uses its own version constant, independent of Version and of the response's
            // constant.
            stream.WriteNullableClassWithVersion(data, GetSingleDriverRequestVersion, WriteGetSingleDriverRequest);
        }

        private void WriteGetSingleDriverRequest(SerializationStream stream, GetSingleDriverRequest request)
        {
            stream.Write(request.TokenData);
        }

        public void Write(SerializationStream stream, [CanBeNull] GetSingleDriverResponse data)
        {
            stream.WriteNullableClassWithVersion(data, GetSingleDriverResponseVersion, WriteGetSingleDriverResponse);
        }

        private void WriteGetSingleDriverResponse(SerializationStream stream, GetSingleDriverResponse response)
        {
            // Driver, group and error code are each nullable on their own, so any combination may
            // be present. The error code uses the same enum-to-byte mapping as the device records.
            stream.WriteNullableClass(response.Driver, WriteDriverDto);
            stream.WriteNullableClass(response.DriversGroup, WriteDriverGroupDto);
            stream.WriteNullable(response.ErrorCode == null ? (byte?)null : (byte)response.ErrorCode, stream.Write);
        }

        public void Write(SerializationStream stream, EmployeeDtoDictionary data)
        {
            // Versioned with the shared Version constant. The body is a sequence of group entries
            // written by WriteEmployeeByGroup, in the order EmployeeByGroup enumerates them.
            stream.WriteNullableClassWithVersion(data, Version, WriteEmployeeDtoDictionary);
        }

        private static void WriteEmployeeDtoDictionary(SerializationStream stream, EmployeeDtoDictionary data)
        {
            stream.WriteArray(data.EmployeeByGroup, WriteEmployeeByGroup);
        }

        /// <summary>
        /// Each entry is the int key followed by that key's drivers in DriverDto layout. For
        /// example, key 5 with two drivers writes 5, then a two-element driver array.
        /// </summary>
        private static void WriteEmployeeByGroup(SerializationStream stream, System.Collections.Generic.KeyValuePair<int, DriverDto[]> data)
        {
            stream.Write(data.Key);
            stream.WriteNullableArray(data.Value, WriteDriverDto);
        }

    }

}

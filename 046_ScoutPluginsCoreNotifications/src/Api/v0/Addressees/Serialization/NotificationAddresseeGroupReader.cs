/*
 * Deserializes addressee group DTOs, single-group responses and preview collections from a
 * DeserializationStream. Each public Read goes through ReadNullableClassWithVersion, which passes
 * a version byte to a dispatcher that accepts only version 1 and throws SerializationException for
 * any other value. The V1 methods read fields by position, in the same order
 * NotificationAddresseeGroupWriter writes them. The single-group response reuses the DTO reader
 * for its payload.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees.Serialization
{
    public class NotificationAddresseeGroupReader :
        ICustomReader<NotificationAddresseeGroupDto>,
        ICustomReader<NotificationAddresseeGroupResponse>,
        ICustomReader<NotificationAddresseeGroupPreviewCollectionResponse>
    {
        #region ICustomReader<NotificationAddresseeGroupDto> Members

        NotificationAddresseeGroupDto ICustomReader<NotificationAddresseeGroupDto>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadAddresseeGroupDto);
        }

        #endregion

        #region ICustomReader<NotificationAddresseeGroupResponse> Members

        NotificationAddresseeGroupResponse ICustomReader<NotificationAddresseeGroupResponse>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadAddresseeGroupResponse);
        }

        #endregion

        #region ICustomReader<NotificationAddresseeGroupPreviewCollectionResponse> Members

        NotificationAddresseeGroupPreviewCollectionResponse
            ICustomReader<NotificationAddresseeGroupPreviewCollectionResponse>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadAddresseeGroupPreviewCollectionResponse);
        }

        #endregion

        #region Version 1

        /// <summary>
        /// Dispatches on the version byte: 1 goes to ReadAddresseeGroupDtoV1, and any other value,
        /// such as 2, throws. A new format needs a new branch here, and the V1 branch must stay so
        /// data already written can still be read.
        /// </summary>
        private static NotificationAddresseeGroupDto ReadAddresseeGroupDto(DeserializationStream stream, byte version)
        {
            const byte Version1 = 1;

            if (version == Version1)
                return ReadAddresseeGroupDtoV1(stream);

            throw new SerializationException();
        }

        private NotificationAddresseeGroupResponse ReadAddresseeGroupResponse(DeserializationStream stream,
            byte version)
        {
            const byte Version1 = 1;

            if (version == Version1)
                return ReadAddresseeGroupResponseV1(stream);

            throw new SerializationException();
        }

        private static NotificationAddresseeGroupPreviewCollectionResponse ReadAddresseeGroupPreviewCollectionResponse(
            DeserializationStream stream, byte version)
        {
            const byte Version1 = 1;

            if (version == Version1)
                return ReadAddresseeGroupPreviewCollectionResponseV1(stream);

            throw new SerializationException();
        }

        #endregion

        #region Version 1 Response

        private static NotificationAddresseeGroupPreviewCollectionResponse
            ReadAddresseeGroupPreviewCollectionResponseV1(DeserializationStream stream)
        {
            // The order here is IsSuccess, ErrorMessage, then the group list, unlike the
            // single-group response, which puts its payload before ErrorMessage. Swapping any two
            // reads here breaks decoding of the writer's output.
            var isSuccess = stream.ReadBoolean();
            var errorMessage = stream.ReadString();
            var groups = stream.ReadNullableCollection(ReadAddresseeGroupPreviewDtoV1);
            return new NotificationAddresseeGroupPreviewCollectionResponse(isSuccess, groups, errorMessage);
        }

        #endregion

        #region Version 1 Dto

        private static NotificationAddresseeGroupDto ReadAddresseeGroupDtoV1(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var companyId = stream.ReadInt32();
            var name = stream.ReadString();
            // The employee id list is read with the non-nullable collection reader. The writer
            // sends an empty list when EmployeeIds is null, so a null list comes back as an empty
            // one rather than as null.
            var employeeIds = stream.ReadCollection(stream.ReadInt32);
            return new NotificationAddresseeGroupDto(id, companyId, name, employeeIds);
        }

        private static NotificationAddresseeGroupResponse ReadAddresseeGroupResponseV1(DeserializationStream stream)
        {
            var isSuccess = stream.ReadBoolean();
            // The group may be null and is read with the same V1 DTO layout used for standalone
            // DTOs, through ReadNullableClass rather than the versioned call.
            var group = stream.ReadNullableClass(ReadAddresseeGroupDtoV1);
            var errorMessage = stream.ReadString();
            return new NotificationAddresseeGroupResponse(isSuccess, group, errorMessage);
        }

        private static NotificationAddresseeGroupPreviewDto ReadAddresseeGroupPreviewDtoV1(DeserializationStream stream)
        {
            var id = stream.ReadInt32();
            var name = stream.ReadString();
            // In the preview, Employees is a single Int32, not the id list that the full DTO
            // carries.
            var employees = stream.ReadInt32();
            return new NotificationAddresseeGroupPreviewDto(id, name, employees);
        }

        #endregion
    }
}

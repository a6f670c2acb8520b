/*
 * Serializes the same three addressee group types that NotificationAddresseeGroupReader reads,
 * each through WriteNullableClassWithVersion with the Version value. The three public Write
 * overloads, chosen by argument type, delegate to version 1 field writers, and the group DTO
 * writer is reused inside the single-group response. Null lists are replaced with empty
 * ReadOnlyList instances before they are written.
 */
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees.Serialization
{
    public class NotificationAddresseeGroupWriter :
        ICustomWriter<NotificationAddresseeGroupDto>,
        ICustomWriter<NotificationAddresseeGroupResponse>,
        ICustomWriter<NotificationAddresseeGroupPreviewCollectionResponse>
    {
        #region Properties

        /// <summary>
        /// This value is written with every top-level object, and the reader accepts only 1.
        /// Raising it without adding a matching branch to the reader makes everything written
        /// afterwards unreadable.
        /// </summary>
        private const int Version = 1;

        #endregion

        #region ICustomWriter<NotificationAddresseeGroupDto> Members

        public void Write(SerializationStream stream, NotificationAddresseeGroupDto data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteAddresseeGroup);
        }

        #endregion

        #region ICustomWriter<NotificationAddresseeGroupResponse> Members

        public void Write(SerializationStream stream, NotificationAddresseeGroupResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteAddresseeGroupResponse);
        }

        #endregion

        #region ICustomWriter<NotificationAddresseeGroupPreviewCollectionResponse> Members

        public void Write(SerializationStream stream,
            NotificationAddresseeGroupPreviewCollectionResponse data)
        {
            stream.WriteNullableClassWithVersion(data, Version, WriteAddresseeGroupPreviewCollectionResponse);
        }

        #endregion

        #region Version 1

        private void WriteAddresseeGroupResponse(SerializationStream stream, NotificationAddresseeGroupResponse data)
        {
            stream.Write(data.IsSuccess);
            stream.WriteNullableClass(data.AddresseeGroup, WriteAddresseeGroup);
            stream.Write(data.ErrorMessage);
        }

        private static void WriteAddresseeGroupPreviewCollectionResponse(SerializationStream stream,
            NotificationAddresseeGroupPreviewCollectionResponse data)
        {
            stream.Write(data.IsSuccess);
            stream.Write(data.ErrorMessage);
            // A null AddresseeGroups is written as an empty collection, so the reader gets an
            // empty list instead of null.
            stream.WriteNullableCollection(data.AddresseeGroups ?? new ReadOnlyList<NotificationAddresseeGroupPreviewDto>(), WriteAddresseeGroupPreview);
        }

        #endregion

        #region Version 1 Common

        private static void WriteAddresseeGroup(SerializationStream stream, NotificationAddresseeGroupDto data)
        {
            stream.Write(data.Id);
            stream.Write(data.CompanyId);
            stream.Write(data.Name);
            // The field order Id, CompanyId, Name, EmployeeIds must stay in step with
            // ReadAddresseeGroupDtoV1, and a null EmployeeIds goes out as an empty list.
            stream.WriteCollection(data.EmployeeIds ?? new ReadOnlyList<int>(), stream.Write);
        }

        private static void WriteAddresseeGroupPreview(SerializationStream stream,
            NotificationAddresseeGroupPreviewDto data)
        {
            stream.Write(data.Id);
            stream.Write(data.Name);
            stream.Write(data.Employees);
        }

        #endregion
    }
}

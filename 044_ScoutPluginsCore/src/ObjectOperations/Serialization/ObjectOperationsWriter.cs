/*
 * Writes object-operation requests and responses to a SerializationStream, with one explicit
 * ICustomWriter implementation per type. Each implementation passes its value to
 * WriteNullableClass together with a private static method that writes the fields. The order of
 * the Write calls in those methods defines the wire layout of each type.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.ObjectOperations.Serialization
{
    /// <summary>
    /// Писатель запросов работы с объектами
    /// </summary>
    public class ObjectOperationsWriter : ICustomWriter<ObjectChunkRequest>, ICustomWriter<ObjectRelatedChunkRequest>, ICustomWriter<ObjectIdRequest>, ICustomWriter<ObjectIdsRequest>, ICustomWriter<ObjectCountResponse>, ICustomWriter<ObjectIdsResponse>, ICustomWriter<ObjectIdResponse>, ICustomWriter<ObjectOperationResponse>, ICustomWriter<ObjectGuidRequest>, ICustomWriter<ObjectGuidResponse>, ICustomWriter<ObjectGuidsRequest>, ICustomWriter<ObjectStringsRequest>

    {
        /// <summary>
        /// Explicit implementation, so callers reach it through
        /// ICustomWriter&lt;ObjectChunkRequest&gt;. The same pattern holds for every type below.
        /// </summary>
        void ICustomWriter<ObjectChunkRequest>.Write(SerializationStream stream, ObjectChunkRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectsChunkRequest);
        }

        void ICustomWriter<ObjectRelatedChunkRequest>.Write(SerializationStream stream, ObjectRelatedChunkRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectRelatedChunkRequest);
        }


        void ICustomWriter<ObjectIdRequest>.Write(SerializationStream stream, ObjectIdRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectIdRequest);
        }

        void ICustomWriter<ObjectIdsRequest>.Write(SerializationStream stream, ObjectIdsRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectsIdsRequests);
        }

        void ICustomWriter<ObjectCountResponse>.Write(SerializationStream stream, ObjectCountResponse data)
        {
            stream.WriteNullableClass(data, WriteObjectsCountResponse);
        }

        void ICustomWriter<ObjectIdsResponse>.Write(SerializationStream stream, ObjectIdsResponse data)
        {
            stream.WriteNullableClass(data, WriteObjectsIdsResponse);
        }

        void ICustomWriter<ObjectOperationResponse>.Write(SerializationStream stream, ObjectOperationResponse data)
        {
            stream.WriteNullableClass(data, WriteObjectOperationResponse);
        }

        void ICustomWriter<ObjectIdResponse>.Write(SerializationStream stream, ObjectIdResponse data)
        {
            stream.WriteNullableClass(data, WriteObjectIdResponse);
        }

        void ICustomWriter<ObjectGuidRequest>.Write(SerializationStream stream, ObjectGuidRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectGuidRequest);
        }

        void ICustomWriter<ObjectGuidResponse>.Write(SerializationStream stream, ObjectGuidResponse data)
        {
            stream.WriteNullableClass(data, WriteObjectGuidResponse);
        }

        void ICustomWriter<ObjectGuidsRequest>.Write(SerializationStream stream, ObjectGuidsRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectGuidsRequest);
        }

        void ICustomWriter<ObjectStringsRequest>.Write(SerializationStream stream, ObjectStringsRequest data)
        {
            stream.WriteNullableClass(data, WriteObjectStringsRequest);
        }

        /// <summary>
        /// WriteNullableArray keeps a null Strings array distinct from an empty one.
        /// </summary>
        private static void WriteObjectStringsRequest(SerializationStream stream, ObjectStringsRequest data)
        {
            stream.WriteNullableArray(data.Strings, stream.Write);
        }

        /// <summary>
        /// Response bodies start with Result and then ErrorText. Types with extra data append it
        /// after these two.
        /// </summary>
        private static void WriteObjectOperationResponse(SerializationStream stream, ObjectOperationResponse data)
        {
            stream.Write(data.Result);
            stream.Write(data.ErrorText);
        }

        /// <summary>
        /// A null Id is written through WriteNullable, so an absent id survives the round trip.
        /// </summary>
        private static void WriteObjectIdResponse(SerializationStream stream, ObjectIdResponse data)
        {
            stream.Write(data.Result);
            stream.Write(data.ErrorText);
            stream.WriteNullable(data.Id, stream.Write);
        }

        /// <summary>
        /// Offset comes before Count.
        /// </summary>
        private static void WriteObjectsChunkRequest(SerializationStream stream, ObjectChunkRequest data)
        {
            stream.Write(data.Offset);
            stream.Write(data.Count);
        }

        /// <summary>
        /// TargetObjectId sits between Offset and Count, so this layout differs from
        /// ObjectChunkRequest in its second field.
        /// </summary>
        private static void WriteObjectRelatedChunkRequest(SerializationStream stream, ObjectRelatedChunkRequest data)
        {
            stream.Write(data.Offset);
            stream.Write(data.TargetObjectId);
            stream.Write(data.Count);
        }       

        private static void WriteObjectIdRequest(SerializationStream stream, ObjectIdRequest data)
        {
            stream.Write(data.Id);
        }

        /// <summary>
        /// A null Ids array is written as an empty array, so a null list and an empty list look the
        /// same on the wire.
        /// </summary>
        private static void WriteObjectsIdsRequests(SerializationStream stream, ObjectIdsRequest data)
        {
            stream.WriteArray(data.Ids ?? new int[0], stream.Write);
        }

        private static void WriteObjectsCountResponse(SerializationStream stream, ObjectCountResponse data)
        {
            stream.Write(data.Result);
            stream.Write(data.ErrorText);
            stream.Write(data.Count);
        }

        /// <summary>
        /// Null Ids is again replaced by an empty array, after the Result and ErrorText header.
        /// </summary>
        private static void WriteObjectsIdsResponse(SerializationStream stream, ObjectIdsResponse data)
        {
            stream.Write(data.Result);
            stream.Write(data.ErrorText);
            stream.WriteArray(data.Ids ?? new int[0], stream.Write);
        }

        private static void WriteObjectGuidRequest(SerializationStream stream, ObjectGuidRequest data)
        {
            stream.Write(data.Guid);
        }

        private static void WriteObjectGuidResponse(SerializationStream stream, ObjectGuidResponse data)
        {
            stream.Write(data.Result);
            stream.Write(data.ErrorText);
            stream.WriteNullable(data.Id, stream.Write);
        }

        /// <summary>
        /// Unlike the id arrays, Guids gets no empty-array substitute for null.
        /// </summary>
        private static void WriteObjectGuidsRequest(SerializationStream stream, ObjectGuidsRequest data)
        {
            stream.WriteArray(data.Guids, stream.Write);
        }



    }
}

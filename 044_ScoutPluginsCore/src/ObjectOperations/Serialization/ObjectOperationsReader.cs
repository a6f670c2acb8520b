/*
 * Turns bytes from a DeserializationStream back into the object-operation request and response
 * types, one ICustomReader<T> per type. Each Read method is an explicit interface implementation,
 * so it is reached only through ICustomReader<T>, and each hands a private body reader to
 * stream.ReadNullableClass. Each body reader pulls its fields one after another, so the order of
 * the reads is the layout: moving a line changes which bytes land in which property. In C#, member
 * initializers run in the order they are written, so the initializer blocks fix that order just as
 * the blocks that read into locals first do.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.ObjectOperations.Serialization
{
    public class ObjectOperationsReader :
        ICustomReader<ObjectOperationResponse>, ICustomReader<ObjectIdResponse>,
        ICustomReader<ObjectChunkRequest>, ICustomReader<ObjectRelatedChunkRequest>,
        ICustomReader<ObjectIdRequest>, ICustomReader<ObjectIdsRequest>, ICustomReader<ObjectCountResponse>,
        ICustomReader<ObjectIdsResponse>, ICustomReader<ObjectGuidRequest>,
        ICustomReader<ObjectGuidResponse>, ICustomReader<ObjectGuidsRequest>, ICustomReader<ObjectStringsRequest>
    {
        ObjectOperationResponse ICustomReader<ObjectOperationResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectOperationResponse);
        }

        ObjectIdResponse ICustomReader<ObjectIdResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectIdResponse);
        }
        
        ObjectChunkRequest ICustomReader<ObjectChunkRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectsChunkRequest);
        }

        ObjectRelatedChunkRequest ICustomReader<ObjectRelatedChunkRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectsChunkRequestSpecific);
        }

        ObjectIdRequest ICustomReader<ObjectIdRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectIdRequest);
        }

        ObjectIdsRequest ICustomReader<ObjectIdsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectsIdsRequest);
        }

        ObjectCountResponse ICustomReader<ObjectCountResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectsCountResponse);
        }
        
        ObjectIdsResponse ICustomReader<ObjectIdsResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectsIdsResponse);
        }

        ObjectGuidRequest ICustomReader<ObjectGuidRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectGuidRequest);
        }

        ObjectGuidResponse ICustomReader<ObjectGuidResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectGuidResponse);
        }

        ObjectGuidsRequest ICustomReader<ObjectGuidsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectGuidsRequest);
        }

        ObjectStringsRequest ICustomReader<ObjectStringsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectStringsRequest);
        }

        /// <summary>
        /// Two fields, Result then ErrorText. The error text is read whatever Result holds, so the
        /// layout is the same for success and failure.
        /// </summary>
        private static ObjectOperationResponse ReadObjectOperationResponse(DeserializationStream stream)
        {
            return new ObjectOperationResponse
            {
                Result = stream.ReadBoolean(),
                ErrorText = stream.ReadString(),
            };
        }

        /// <summary>
        /// Same two leading fields as the plain operation response, followed by an Int32 id that
        /// may be absent, read through ReadNullable around ReadInt32.
        /// </summary>
        private static ObjectIdResponse ReadObjectIdResponse(DeserializationStream stream)
        {
            return new ObjectIdResponse
            {
                Result = stream.ReadBoolean(),
                ErrorText = stream.ReadString(),
                Id = stream.ReadNullable(stream.ReadInt32)
            };
        }

        /// <summary>
        /// Offset then Count, the same order as the constructor parameters.
        /// </summary>
        private static ObjectChunkRequest ReadObjectsChunkRequest(DeserializationStream stream)
        {
            return new ObjectChunkRequest
            {
                Offset = stream.ReadInt32(),
                Count = stream.ReadInt32()
            };
        }

        /// <summary>
        /// Offset is read before TargetObjectId, which is not the constructor's parameter order. A
        /// request with TargetObjectId 5, Offset 20 and Count 10 must therefore come from the Int32
        /// values 20, 5, 10, in that order.
        /// </summary>
        private static ObjectRelatedChunkRequest ReadObjectsChunkRequestSpecific(DeserializationStream stream)
        {
            return new ObjectRelatedChunkRequest
            {
                Offset = stream.ReadInt32(),
                TargetObjectId = stream.ReadInt32(),
                Count = stream.ReadInt32()
            };
        }

        private static ObjectIdRequest ReadObjectIdRequest(DeserializationStream stream)
        {
            return new ObjectIdRequest
            {
                Id = stream.ReadInt32()
            };
        }

        /// <summary>
        /// Each element of the list is read with ReadInt32.
        /// </summary>
        private static ObjectIdsRequest ReadObjectsIdsRequest(DeserializationStream stream)
        {
            return new ObjectIdsRequest
            {
                Ids = stream.ReadArray(stream.ReadInt32)
            };
        }

        /// <summary>
        /// The values go into locals first, in the order Result, ErrorText, Count, so the count
        /// comes after the two common response fields.
        /// </summary>
        private static ObjectCountResponse ReadObjectsCountResponse(DeserializationStream stream)
        {
            var result = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var objectsCount = stream.ReadInt32();

            return new ObjectCountResponse
            {
                Result = result,
                ErrorText = errorText,
                Count = objectsCount
            };
        }

        private static ObjectIdsResponse ReadObjectsIdsResponse(DeserializationStream stream)
        {
            var result = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var ids = stream.ReadArray(stream.ReadInt32);

            return new ObjectIdsResponse
            {
                Result = result,
                ErrorText = errorText,
                Ids = ids
            };
        }

        /// <summary>
        /// The whole body is one Guid read by ReadGuid.
        /// </summary>
        private static ObjectGuidRequest ReadObjectGuidRequest(DeserializationStream stream)
        {
            return new ObjectGuidRequest
            {
                Guid = stream.ReadGuid()
            };
        }

        /// <summary>
        /// Same layout as the id response, with a Guid in place of the Int32 id.
        /// </summary>
        private static ObjectGuidResponse ReadObjectGuidResponse(DeserializationStream stream)
        {
            return new ObjectGuidResponse
            {
                Result = stream.ReadBoolean(),
                ErrorText = stream.ReadString(),
                Id = stream.ReadNullable(stream.ReadGuid)
            };
        }

        /// <summary>
        /// Goes through the array constructor instead of an initializer, so the default
        /// constructor's empty array is not created here.
        /// </summary>
        private ObjectGuidsRequest ReadObjectGuidsRequest(DeserializationStream stream)
        {
            return new ObjectGuidsRequest(stream.ReadArray(stream.ReadGuid));
        }

        private ObjectStringsRequest ReadObjectStringsRequest(DeserializationStream stream)
        {
            // The strings are read through ReadNullableArray, while the id and guid lists use
            // ReadArray. ObjectStringsRequest sets no default for Strings, so whatever this call
            // returns is stored as is.
            var strings = stream.ReadNullableArray(stream.ReadString);
            return new ObjectStringsRequest { Strings = strings };
        }
    }
}

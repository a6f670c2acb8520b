/*
 * Reads domain objects, requests and identities from a deserialization stream in the same field
 * order DomainObjectWriter uses: the type Guid first, then the Int32 id. Objects and requests go
 * through the stream's nullable-class helper. Identities are structs and are read directly. An
 * object's payload is decoded by the serializer the controller has registered for the type id just
 * read. When no serializer is registered, the payload is kept as raw bytes.
 */
using System;

namespace Scout.Plugins.Core.DomainObjects.Serialization
{
    using Scout.Infrastructure.Serialization;

    public class DomainObjectReader : ICustomReader<DomainObject>, ICustomReader<DomainObjectRequest>, ICustomReader<DomainObjectIdentity>
    {
        DomainObject ICustomReader<DomainObject>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDomainObject);
        }

        DomainObjectRequest ICustomReader<DomainObjectRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDomainObjectRequest);
        }

        DomainObjectIdentity ICustomReader<DomainObjectIdentity>.Read(DeserializationStream stream)
        {
            return ReadDomainObjectIdentity(stream);
        }

        private DomainObjectIdentity ReadDomainObjectIdentity(DeserializationStream stream)
        {
            var objectTypeId = stream.ReadGuid();
            var objectId = stream.ReadInt32();

            return new DomainObjectIdentity(objectTypeId, objectId);
        }

        private DomainObjectRequest ReadDomainObjectRequest(DeserializationStream stream)
        {
            // Object initializers run in textual order, so the Guid is read before the Int32,
            // matching the writer.
            return new DomainObjectRequest
            {
                ObjectTypeId = stream.ReadGuid(), 
                ObjectId = stream.ReadInt32(),
            };
        }

        private DomainObject ReadDomainObject(DeserializationStream stream)
        {
            var objectTypeId = stream.ReadGuid();
            var objectId = stream.ReadInt32();
            // The type id must be read before the payload because it selects the payload's
            // serializer. The lambda captures it for the nullable read.
            var objectData = stream.ReadNullableClass(() => ReadDomainObjectData(stream, objectTypeId));

            return new DomainObject
            {
                ObjectTypeId = objectTypeId,
                ObjectId = objectId,
                Object = objectData,
            };
        }

        private static object ReadDomainObjectData(DeserializationStream stream, Guid objectTypeId)
        {
            var data = stream.ReadByteArray();
            var domainObjectSerializer = DomainObjectSerializationController.Instance.GetDomainObjectSerializer(objectTypeId);
            var reader = domainObjectSerializer?.GetReader();

            // A type with no registered serializer or no reader yields a RawDomainObject holding
            // the bytes, which the writer can later write back unchanged.
            return reader != null
                ? CustomSerializer.Instance.Deserialize(reader, data)
                : new RawDomainObject { Data = data };
        }
    }
}

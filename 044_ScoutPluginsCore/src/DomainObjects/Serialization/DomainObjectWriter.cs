/*
 * Writes domain objects, identities and requests to a serialization stream as a type Guid followed
 * by an Int32 id, the order DomainObjectReader expects. Objects and requests go through the
 * stream's nullable-class helper, while identities are written directly. An object's payload is
 * encoded by the serializer registered for its type and written as a byte array. When no
 * serializer exists, raw bytes are passed through.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.DomainObjects.Serialization
{
    using Scout.Infrastructure.Serialization;

    public class DomainObjectWriter : ICustomWriter<DomainObject>, ICustomWriter<DomainObjectIdentity>, ICustomWriter<DomainObjectRequest>
    {
        public void Write(SerializationStream stream, DomainObject data)
        {
            stream.WriteNullableClass(data, WriteDomainObject);
        }

        public void Write(SerializationStream stream, DomainObjectIdentity data)
        {
            WriteDomainObjectIdentity(stream, data);
        }

        public void Write(SerializationStream stream, DomainObjectRequest data)
        {
            stream.WriteNullableClass(data, WriteDomainObjectRequest);
        }

        private void WriteDomainObjectIdentity(SerializationStream stream, DomainObjectIdentity data)
        {
            stream.Write(data.ObjectTypeId);
            stream.Write(data.ObjectId);
        }

        private void WriteDomainObjectRequest(SerializationStream stream, DomainObjectRequest data)
        {
            stream.Write(data.ObjectTypeId);
            stream.Write(data.ObjectId);
        }

        private void WriteDomainObject(SerializationStream stream, DomainObject domainObject)
        {
            stream.Write(domainObject.ObjectTypeId);
            stream.Write(domainObject.ObjectId);
            // The payload write takes its type id from the enclosing object, so the serializer
            // lookup uses the same id that was just written.
            stream.WriteNullableClass(domainObject.Object, data => WriteDomainObjectData(stream, domainObject.ObjectTypeId, data));
        }

        private static void WriteDomainObjectData(SerializationStream stream, Guid domainObjectTypeId, object domainObjectData)
        {
            var serializer = DomainObjectSerializationController.Instance.GetDomainObjectSerializer(domainObjectTypeId);
            var writer = serializer?.GetWriter();
            if (writer != null)
            {
                var data = CustomSerializer.Instance.Serialize(writer, domainObjectData).ToByteArray();
                stream.Write(data);
                return;
            }

            // A payload that was read while no serializer was registered arrives here as a
            // RawDomainObject and is written back as the same bytes.
            var rawData = domainObjectData as RawDomainObject;
            if (rawData != null)
            {
                stream.Write(rawData.Data);
                return;
            }

            // Any other payload with no serializer cannot be encoded, so writing stops with a
            // SerializationException.
            throw new SerializationException($"Не найден сериализатор доменного объекта {domainObjectTypeId}.");
        }
    }
}

/*
 * Holds a domain object payload as bytes when no serializer is registered for its type.
 */
namespace Scout.Plugins.Core.DomainObjects.Serialization
{
    public class RawDomainObject
    {
        public byte[] Data { get; set; }
    }
}

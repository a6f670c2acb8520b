/*
 * Keeps one registry for the whole process that maps domain object type ids to their serializers.
 * The domain object reader and writer use it to decode and encode payloads. The single instance is
 * created lazily, in a thread-safe way, on the first access to Instance. Registration, removal and
 * lookup all take the same lock, so they can be called from several threads.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.DomainObjects.Serialization
{
    public class DomainObjectSerializationController
    {
        private readonly Dictionary<Guid, IDomainObjectSerializer> _domainObjectSerializers;
        private readonly object _lockObject;

        private DomainObjectSerializationController()
        {
            _domainObjectSerializers = new Dictionary<Guid, IDomainObjectSerializer>();
            _lockObject = new object();
        }

        private static readonly Lazy<DomainObjectSerializationController> InstanceFactory =
            new Lazy<DomainObjectSerializationController>(() => new DomainObjectSerializationController(), true);

        public static DomainObjectSerializationController Instance
        {
            get { return InstanceFactory.Value; }
        }

        public void RegisterDomainObjectSerializer(Guid domainObjectType, IDomainObjectSerializer serializer)
        {
            if (_domainObjectSerializers == null)
                return;

            lock (_lockObject)
            {
                // Because this assigns through the indexer, registering a type again replaces the
                // previous serializer instead of throwing.
                _domainObjectSerializers[domainObjectType] = serializer;
            }
        }

        public void UnregisterDomainObjectSerializer(Guid domainObjectType)
        {
            if (_domainObjectSerializers == null)
                return;

            lock (_lockObject)
            {
                // Removing a type that is not registered does nothing, since Dictionary.Remove
                // just returns false.
                _domainObjectSerializers.Remove(domainObjectType);
            }
        }

        public IDomainObjectSerializer GetDomainObjectSerializer(Guid domainObjectType)
        {
            if (_domainObjectSerializers == null)
                return null;

            IDomainObjectSerializer serializer;
            lock (_lockObject)
            {
                // Returns null for an unregistered type; the reader and writer treat that as
                // having no serializer.
                return _domainObjectSerializers.TryGetValue(domainObjectType, out serializer) ? serializer : null;
            }
        }
    }
}

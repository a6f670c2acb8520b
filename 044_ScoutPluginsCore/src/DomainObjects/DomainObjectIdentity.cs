using System;

namespace Scout.Plugins.Core.DomainObjects
{
    /// <summary>
    /// Уникальный идентификатор доменного объекта.
    /// </summary>
    public struct DomainObjectIdentity : IEquatable<DomainObjectIdentity>
    {
        /// <summary>
        /// Создает новый объект <see cref="DomainObjectIdentity"/>.
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта.</param>
        /// <param name="objectId">Идентификатор объекта данного типа.</param>
        public DomainObjectIdentity(Guid objectTypeId, int objectId) : this()
        {
            // Together with ObjectId this pair is the whole identity; equality and hashing use
            // both fields.
            ObjectTypeId = objectTypeId;
            ObjectId = objectId;
        }

        /// <summary>
        /// Идентификатор типа объекта.
        /// </summary>
        public Guid ObjectTypeId { get; private set; }

        /// <summary>
        /// Идентификатор объекта данного типа.
        /// </summary>
        public int ObjectId { get; private set; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is DomainObjectIdentity && Equals((DomainObjectIdentity)obj);
        }

        /// <inheritdoc/>
        public bool Equals(DomainObjectIdentity other)
        {
            // Two identities are equal only when both the type Guid and the object id match.
            return ObjectTypeId.Equals(other.ObjectTypeId) && ObjectId == other.ObjectId;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Multiplying by the prime 397 before the XOR keeps the same ObjectId under different
            // types from giving the same hash.
            return ObjectTypeId.GetHashCode() * 397 ^ ObjectId;
        }
    }
}

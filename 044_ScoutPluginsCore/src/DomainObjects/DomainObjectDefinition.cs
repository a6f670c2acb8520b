using System;

namespace Scout.Plugins.Core.DomainObjects
{
    /// <summary>
    /// Определение строения доменного объекта.
    /// </summary>
    public struct DomainObjectDefinition : IEquatable<DomainObjectDefinition>
    {
        /// <summary>
        /// Создает новый объект <see cref="DomainObjectDefinition"/>
        /// </summary>
        /// <param name="objectTypeId">Идентификатор типа объекта.</param>
        public DomainObjectDefinition(Guid objectTypeId) : this()
        {
            // The type id alone defines the object structure, so equality and hashing use only
            // this field.
            ObjectTypeId = objectTypeId;
        }

        /// <summary>
        /// Идентификатор типа объекта.
        /// </summary>
        public Guid ObjectTypeId { get; private set; }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is DomainObjectDefinition && Equals((DomainObjectDefinition)obj);
        }

        /// <inheritdoc/>
        public bool Equals(DomainObjectDefinition other)
        {
            return ObjectTypeId.Equals(other.ObjectTypeId);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return ObjectTypeId.GetHashCode();
        }
    }
}

/*
 * Pairs a domain object's type id and numeric id with its payload, held as object.
 */
using System;

namespace Scout.Plugins.Core.DomainObjects
{
    public class DomainObject
    {
        public Guid ObjectTypeId { get; set; }

        public int ObjectId { get; set; }

        public object Object { get; set; }
    }
}

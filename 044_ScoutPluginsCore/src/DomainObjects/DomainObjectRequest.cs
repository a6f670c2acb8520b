/*
 * Names one domain object to fetch by its type id and object id.
 */
using System;

namespace Scout.Plugins.Core.DomainObjects
{
    public class DomainObjectRequest
    {
        public int ObjectId { get; set; }

        public Guid ObjectTypeId { get; set; }
    }
}

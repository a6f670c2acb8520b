/*
 * Asks for one custom data type across several objects of one domain type, listed by id.
 */
using System;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class CustomDataCollectionRequest
    {
        public Guid CustomDataType { get; set; }

        public Guid DomainObjectType { get; set; }

        public int[] DomainObjectIds { get; set; }
    }
}

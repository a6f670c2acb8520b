/*
 * Addresses one custom data value by its data type, object type and object id.
 */
using System;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class CustomDataRequest
    {
        public Guid CustomDataType { get; set; }

        public Guid DomainObjectType { get; set; }

        public int DomainObjectId { get; set; }
    }
}

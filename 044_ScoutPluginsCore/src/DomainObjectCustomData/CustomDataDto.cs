/*
 * Holds one custom data value for a single object, addressed by data type, object type and object
 * id, with an optional error code.
 */
using System;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class CustomDataDto
    {
        public Guid CustomDataType { get; set; }

        public Guid DomainObjectType { get; set; }

        public int DomainObjectId { get; set; }

        public CustomDataErrorCode? ErrorCode { get; set; }

        public ICustomData Data { get; set; }
    }
}

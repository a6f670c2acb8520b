/*
 * Carries custom data of one type for many objects of one domain type. Each item pairs an object
 * id with its data or an error code.
 */
using System;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class CustomDataCollectionDto
    {
        public Guid CustomDataType { get; set; }

        public Guid DomainObjectType { get; set; }

        public CustomDataCollectionDtoItem[] CustomDataCollection { get; set; }
    }

    public class CustomDataCollectionDtoItem
    {
        public int DomainObjectId { get; set; }

        public ICustomData Data { get; set; }

        public CustomDataErrorCode? ErrorCode { get; set; }
    }
}

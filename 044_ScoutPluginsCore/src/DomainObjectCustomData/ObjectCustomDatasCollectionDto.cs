/*
 * Gathers the custom data of one object, identified by id and type, as a list of values, each
 * keyed by its custom data type.
 */
using System;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class ObjectCustomDatasCollectionDto
    {
        public int DomainObjectId { get; set; }

        public Guid ObjectTypeId { get; set; }

        public ObjectCustomDatasCollectionDtoItem[] CustomDatas { get; set; }
    }

    public class ObjectCustomDatasCollectionDtoItem
    {
        public Guid CustomDataType { get; set; }

        public ICustomData CustomData { get; set; }
    }
}

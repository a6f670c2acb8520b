/*
 * Groups custom data of one custom data type for many domain objects that share one domain object
 * type.
 */
using System;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData
{
    public class CustomDataCollection
    {
        public Guid CustomDataType { get; set; }

        public Guid DomainObjectType { get; set; }

        public CustomDataCollectionItem[] CustomData { get; set; }
    }
}

/*
 * Holds one custom data record for a domain object, identified by a record id, a custom data type
 * and the domain object's type and id. Clone copies all five values into a new instance, and Data
 * is shared by reference.
 */
using System;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData
{
    public class CustomData
    {
        public int CustomDataId { get; set; }

        public Guid CustomDataType { get; set; }

        public Guid DomainObjectType { get; set; }

        public int DomainObjectId { get; set; }

        public ICustomData Data { get; set; }

        public CustomData Clone()
        {
            return new CustomData()
            {
                CustomDataId = CustomDataId,
                CustomDataType = CustomDataType,
                DomainObjectId = DomainObjectId,
                DomainObjectType = DomainObjectType,
                Data = Data
            };
        } 
    }
}

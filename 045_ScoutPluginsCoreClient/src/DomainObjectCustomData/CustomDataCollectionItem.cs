/*
 * One entry of a custom data collection: a domain object id with its data.
 */
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Client.DomainObjectCustomData
{
    public class CustomDataCollectionItem
    {
        public int DomainObjectId { get; set; }

        public ICustomData Data { get; set; }
    }
}

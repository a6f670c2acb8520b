/*
 * Groups single custom data entries, each of which can name its own data type and object type.
 */
namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class DifferentCustomDataCollectionDto
    {
        public CustomDataDto[] CustomDatas { get; set; }
    }
}

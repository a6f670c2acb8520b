/*
 * Carries custom data records that may differ in type and object.
 */
namespace Scout.Plugins.Core.Client.DomainObjectCustomData
{
    public class DifferentCustomDataCollection
    {
        public CustomData[] CustomDatas { get; set; }
    }
}

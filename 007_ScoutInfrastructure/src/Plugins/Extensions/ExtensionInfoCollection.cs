/*
 * Data-contract wrapper for an ExtensionInfo array that starts out empty; because EmitDefaultValue
 * is false, a null array is omitted when serialized.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Extensions
{
    [DataContract]
    public class ExtensionInfoCollection
    {
        public ExtensionInfoCollection()
        {
            this.ExtensionInfos = new ExtensionInfo[0];
        }

        [DataMember(EmitDefaultValue = false)]
        public ExtensionInfo[] ExtensionInfos { get; set; }
    }
}

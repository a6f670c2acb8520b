/*
 * Data contract wrapping one byte array as its only serialized member.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Extensions
{
    [DataContract]
    public class ExtensionData
    {
        [DataMember]
        public byte[] Data { get; set; }
    }
}

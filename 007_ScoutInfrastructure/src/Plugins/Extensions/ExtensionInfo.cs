/*
 * Data contract describing one extension: its ScoutId plus name, title and description strings,
 * all four serialized as members.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Extensions
{
    [DataContract]
    public class ExtensionInfo
    {
        [DataMember]
        public ScoutId Id { get; set; }

        [DataMember]
        public string Title { get; set; }
        
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}

/*
 * Pairs a ClientInfo with a byte array payload; either is left out of data contract output when
 * null.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Authorization.Updates
{
    [DataContract]
    public class Distributive
    {
        [DataMember(EmitDefaultValue = false)]
        public ClientInfo ClientInfo { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte[] Data { get; set; }
    }
}

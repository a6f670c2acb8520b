/*
 * Identifies a client application by id and version, for both data contract and custom binary
 * serialization.
 */
using Scout.Infrastructure.Serialization;
using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Authorization
{
    [DataContract]
    public class ClientInfo
    {
        public ClientInfo()
        {
            // Gives every new instance a non-null Version before any caller sets it.
            Version = new ScoutVersion();
        }

        [DataMember(EmitDefaultValue = false)]
        public Guid ClientApplicationId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ScoutVersion Version { get; set; }
    }
}

/*
 * Data contract for a gateway task. Every member uses EmitDefaultValue = false, so empty Guids, a
 * default date or a null configuration are left out of the serialized output.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]    
    public class GatewayTask
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid TypeId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid TaskId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime OriginationDateUtc { get; set; }
              
        [DataMember(EmitDefaultValue = false)]
        public IGatewayTaskConfiguration Configuration { get; set; }
    }
}

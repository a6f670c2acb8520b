/*
 * Data contract listing assigned terminal ids. The constructor copies the sequence with ToArray,
 * so later changes to the source are not seen, and a null argument throws. A null array is omitted
 * when serialized.
 */
namespace Scout.Plugins.Core.TerminalGateway.Terminals
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public class GatewayTerminalsAssignment
    {
        public GatewayTerminalsAssignment()
        {
        }

        public GatewayTerminalsAssignment(IEnumerable<int> assignedTerminalsIds)
        {
            this.AssignedTerminalsIds = assignedTerminalsIds.ToArray();
        }

        [DataMember(EmitDefaultValue = false)]
        public int[] AssignedTerminalsIds { get; set; }
    }
}

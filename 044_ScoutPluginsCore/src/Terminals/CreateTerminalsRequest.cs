/*
 * Data-contract request that creates terminals from one template for ulong serials and scope ids.
 * EmitDefaultValue=false omits null members, and a false CreateUnits, when serialized.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Terminals
{
    [DataContract]
    public class CreateTerminalsRequest
    {
        [DataMember(EmitDefaultValue = false)]
        public TerminalDto TerminalTemplate;

        [DataMember(EmitDefaultValue = false)]
        public ulong[] Serials;

        [DataMember(EmitDefaultValue = false)]
        public int[] ScopeIds;

        [DataMember(EmitDefaultValue = false)]
        public bool CreateUnits;
    }
}

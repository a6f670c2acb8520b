/*
 * Data-contract terminal creation request like CreateTerminalsRequest, but with string serials and
 * an optional unit template. EmitDefaultValue=false omits null members, and a false CreateUnits,
 * when serialized.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Units;

namespace Scout.Plugins.Core.Terminals
{
    [DataContract]
    public class CreateTerminalsRequestV2
    {
        [DataMember(EmitDefaultValue = false)]
        public TerminalDto TerminalTemplate;

        [DataMember(EmitDefaultValue = false)]
        public string[] Serials;

        [DataMember(EmitDefaultValue = false)]
        public int[] ScopeIds;

        [DataMember(EmitDefaultValue = false)]
        public bool CreateUnits;

        [DataMember(EmitDefaultValue = false)]
        public UnitDto UnitTemplate;
    }
}

using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    /// <summary>
    /// Matches statistics units whose protocol type is one of the given names.
    /// </summary>
    public class ProtocolTypeSpecification : StatisticsUnitInfoSpecification
    {
        public ProtocolTypeSpecification(IEnumerable<string> protocolTypes)
            : base(unit => unit.ProtocolType, protocolTypes)
        {
        }
    }
}

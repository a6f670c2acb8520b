/*
 * Wraps a read-only collection of P2GatewayPortInfo entries so that a set of ports can be passed
 * as one object; the reference is stored as given.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.GatewayPorts
{
    public class P2GatewayPortInfoCollection
    {
        #region properties

        public readonly IReadOnlyCollection<P2GatewayPortInfo> Ports;
        
        #endregion

        #region .ctor

        public P2GatewayPortInfoCollection(IReadOnlyCollection<P2GatewayPortInfo> ports)
        {
            Ports = ports;
        }
        #endregion
    }
}

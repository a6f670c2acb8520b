/*
 * Holds gateway status snapshots as immutable data. P2GatewayInfoCollection wraps a read-only list
 * of P2GatewayInfo entries, each carrying identity, terminal counts, run state, memory use and
 * timestamps, all set once through the constructor. P2GatewaysReader builds these from a stream.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.Gateways
{
  public class P2GatewayInfoCollection
  {
    public P2GatewayInfoCollection(IReadOnlyCollection<P2GatewayInfo> gateways)
    {
      Gateways = gateways;
    }

    public readonly IReadOnlyCollection<P2GatewayInfo> Gateways;
  }
  
  public class P2GatewayInfo
  {
    public P2GatewayInfo(int gatewayId, string gatewayName, string gatewayDescription, uint totalTerminals, uint activeTerminals,
      bool? isStarted, ulong memoryUsed, System.DateTime startTime, System.DateTime lastUpdateTime)
    {
      GatewayId = gatewayId;
      GatewayName = gatewayName;
      GatewayDescription = gatewayDescription;
      TotalTerminals = totalTerminals;
      ActiveTerminals = activeTerminals;
      IsStarted = isStarted;
      MemoryUsed = memoryUsed;
      StartTime = startTime;
      LastUpdateTime = lastUpdateTime;
    }
    
    public readonly int GatewayId;
    public readonly string GatewayName;
    public readonly string GatewayDescription;
    public readonly uint TotalTerminals;
    public readonly uint ActiveTerminals;
    /// <summary>
    /// Three-valued: true, false or null, as read with ReadNullableBoolean.
    /// </summary>
    public readonly bool? IsStarted;
    public readonly ulong MemoryUsed;
    public readonly System.DateTime StartTime;
    public readonly System.DateTime LastUpdateTime;
  }
}

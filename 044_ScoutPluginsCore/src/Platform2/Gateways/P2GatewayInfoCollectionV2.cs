/*
 * Second version of the gateway status snapshot types, with the same fields as P2GatewayInfo plus
 * a firmware auto-update flag. The sealed class P2GatewayInfoCollectionV2 wraps a read-only list
 * of P2GatewayInfoV2 entries, and P2GatewaysReader builds both.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.Gateways
{
  public sealed class P2GatewayInfoCollectionV2
  {
    public P2GatewayInfoCollectionV2(IReadOnlyCollection<P2GatewayInfoV2> gateways)
    {
      Gateways = gateways;
    }

    public readonly IReadOnlyCollection<P2GatewayInfoV2> Gateways;
  }

  public sealed class P2GatewayInfoV2
  {
    public P2GatewayInfoV2(int gatewayId, string gatewayName, string gatewayDescription, uint totalTerminals, uint activeTerminals,
      bool? isStarted, ulong memoryUsed, System.DateTime startTime, System.DateTime lastUpdateTime, bool enableAutoUpdateFirmware)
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
      EnableAutoUpdateFirmware = enableAutoUpdateFirmware;
    }
    
    public readonly int GatewayId;
    public readonly string GatewayName;
    public readonly string GatewayDescription;
    public readonly uint TotalTerminals;
    public readonly uint ActiveTerminals;
    /// <summary>
    /// Can be true, false or null.
    /// </summary>
    public readonly bool? IsStarted;
    public readonly ulong MemoryUsed;
    public readonly System.DateTime StartTime;
    public readonly System.DateTime LastUpdateTime;
    /// <summary>
    /// Unlike every other field here, this one is not readonly, so it can be changed after
    /// construction.
    /// </summary>
    public bool EnableAutoUpdateFirmware;
  }
}

/*
 * Immutable request naming a gateway by id and setting its firmware auto-update flag, read by
 * P2GatewaysReader.
 */
namespace Scout.Plugins.Core.Platform2.Gateways
{
  public class P2GatewayUpdateRequest
  {
    public P2GatewayUpdateRequest(int gatewayId, bool enableAutoUpdateFirmware)
    {
      GatewayId = gatewayId;
      EnableAutoUpdateFirmware = enableAutoUpdateFirmware;
    }

    public readonly int GatewayId;
    public readonly bool EnableAutoUpdateFirmware;
  }
}

/*
 * Deserializes gateway status messages in two versions plus the gateway update request, with each
 * Read wrapping a private field reader in ReadNullableClass. Collections read a nullable list of
 * entries with the per-entry reader, so the V1 and V2 collection formats differ only in their
 * entry layout. All field reads are positional, so their order here fixes the wire layout.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Platform2.Gateways.Serialization
{
  public sealed class P2GatewaysReader : 
    ICustomReader<P2GatewayInfoCollection>, 
    ICustomReader<P2GatewayInfo>, 
    ICustomReader<P2GatewayInfoCollectionV2>,
    ICustomReader<P2GatewayInfoV2>,
    ICustomReader<P2GatewayUpdateRequest>
  {
    P2GatewayInfoCollection ICustomReader<P2GatewayInfoCollection>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadGatewayInfosCollection);
    }

    private static P2GatewayInfoCollection ReadGatewayInfosCollection(DeserializationStream stream)
    {
      return new P2GatewayInfoCollection(stream.ReadNullableCollection(ReadGatewayInfo));
    }

    private static P2GatewayInfo ReadGatewayInfo(DeserializationStream stream)
    {
      int gatewayId = stream.ReadInt32();
      string name = stream.ReadString();
      string description = stream.ReadString();
      // The stream order is run state, active count, total count, last update time, memory, then
      // start time. That differs from the constructor's parameter order, so the arguments are
      // rearranged when building the result.
      bool? isStarted = stream.ReadNullableBoolean();
      uint activeTerminals = stream.ReadUInt32();
      uint totalTerminals = stream.ReadUInt32();
      var lastUpdateTime = stream.ReadDateTime();
      ulong memoryUsed = stream.ReadUInt64();
      var startTime = stream.ReadDateTime();

      return new P2GatewayInfo(gatewayId, name, description, totalTerminals, activeTerminals, 
      isStarted, memoryUsed, startTime, lastUpdateTime);
    }

    /// <summary>
    /// Public, unlike the other Read methods, which are explicit interface implementations; a call
    /// on a variable typed as P2GatewaysReader resolves to this one.
    /// </summary>
    public P2GatewayInfo Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadGatewayInfo);
    }

    P2GatewayInfoCollectionV2 ICustomReader<P2GatewayInfoCollectionV2>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadGatewayInfosCollectionV2);
    }

    private static P2GatewayInfoCollectionV2 ReadGatewayInfosCollectionV2(DeserializationStream stream)
    {
      return new P2GatewayInfoCollectionV2(stream.ReadNullableCollection(ReadGatewayInfoV2));
    }

    private static P2GatewayInfoV2 ReadGatewayInfoV2(DeserializationStream stream)
    {
      int gatewayId = stream.ReadInt32();
      string name = stream.ReadString();
      string description = stream.ReadString();
      bool? isStarted = stream.ReadNullableBoolean();
      uint activeTerminals = stream.ReadUInt32();
      uint totalTerminals = stream.ReadUInt32();
      var lastUpdateTime = stream.ReadDateTime();
      ulong memoryUsed = stream.ReadUInt64();
      var startTime = stream.ReadDateTime();
      // Two booleans sit between the start time and the firmware flag; they are read and discarded
      // only to advance the stream to the field that is kept.
      stream.ReadBoolean();
      stream.ReadBoolean();
      bool enableAutoUpdateFirmware = stream.ReadBoolean();

      return new P2GatewayInfoV2(gatewayId, name, description, totalTerminals, activeTerminals, 
      isStarted, memoryUsed, startTime, lastUpdateTime, enableAutoUpdateFirmware);
    }

    P2GatewayInfoV2 ICustomReader<P2GatewayInfoV2>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadGatewayInfoV2);
    }

    P2GatewayUpdateRequest ICustomReader<P2GatewayUpdateRequest>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadGatewayUpdateRequest);
    }

    private static P2GatewayUpdateRequest ReadGatewayUpdateRequest(DeserializationStream stream)
    {
      // Only two fields: the gateway id, then the flag.
      int gatewayId = stream.ReadInt32();
      bool enableAutoUpdateFirmware = stream.ReadBoolean();

      return new P2GatewayUpdateRequest(gatewayId, enableAutoUpdateFirmware);
    }
  }
}

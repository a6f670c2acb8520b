/*
 * Deserializes the four gateway port messages from a stream, with each Read wrapping a private
 * field-by-field reader in ReadNullableClass. Port DTOs and port info entries keep protocol and
 * data provider configurations as opaque byte arrays. Create and update requests decode those
 * configurations into typed objects through DeviceDataProtocolCofigurationReader and
 * DeviceDataProviderConfigurationReader. Field order in every private reader must match the
 * corresponding method in P2GatewayPortsWriter exactly, because fields are read back in the order
 * they were written.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts.Serialization
{
  public sealed class P2GatewayPortsReader : 
    ICustomReader<P2GatewayPortDto>,
    ICustomReader<P2GatewayPortInfoCollection>,
    ICustomReader<P2GatewayPortCreateRequest>,
    ICustomReader<P2GatewayPortUpdateRequest>
  {
    P2GatewayPortDto ICustomReader<P2GatewayPortDto>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadPortDto);
    }

    /// <summary>
    /// Fields are read in the order WritePortDto writes them, and the two configuration byte arrays
    /// are passed through undecoded. The constructor takes both type ids before both
    /// configurations, unlike the stream order.
    /// </summary>
    private static P2GatewayPortDto ReadPortDto(DeserializationStream stream)
    {
      int domainPortId = stream.ReadInt32();
      int gatewayId = stream.ReadInt32();
      string name = stream.ReadString();
      string description = stream.ReadString();
      var protocolTypeId = stream.ReadGuid();
      var protocolConfiguration = stream.ReadByteArray();
      var dataSourceTypeId = stream.ReadGuid();
      var dataProviderConfiguration = stream.ReadByteArray();
      var terminals = stream.ReadCollection(stream.ReadInt32);

      return new P2GatewayPortDto(domainPortId, gatewayId, name, description, 
        protocolTypeId, dataSourceTypeId, protocolConfiguration, dataProviderConfiguration, terminals);
    }

    P2GatewayPortInfoCollection ICustomReader<P2GatewayPortInfoCollection>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadPortsInfoCollection);
    }

    private static P2GatewayPortInfoCollection ReadPortsInfoCollection(DeserializationStream stream)
    {
      // The inner list is read with ReadNullableCollection and ReadPortInfo per entry, matching
      // WriteNullableCollection and WritePortInfo on the writer side.
      return new P2GatewayPortInfoCollection(stream.ReadNullableCollection(ReadPortInfo));
    }

    private static P2GatewayPortInfo ReadPortInfo(DeserializationStream stream)
    {
      int domainPortId = stream.ReadInt32();
      int gatewayId = stream.ReadInt32();
      string name = stream.ReadString();
      var protocolTypeId = stream.ReadGuid();
      var protocolConfiguration = stream.ReadByteArray();
      var dataSourceTypeId = stream.ReadGuid();
      var dataProviderConfiguration = stream.ReadByteArray();
      // The port state travels as a single byte and is cast straight back to GatewayPortState, so
      // enum values must keep the same numbers on both sides.
      var state = (GatewayPortState)stream.ReadByte();
      bool started = stream.ReadBoolean();

      return new P2GatewayPortInfo(domainPortId, gatewayId, name, state,
        started, protocolTypeId, dataSourceTypeId, protocolConfiguration, dataProviderConfiguration);
    }

    P2GatewayPortCreateRequest ICustomReader<P2GatewayPortCreateRequest>.Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadPortCreateRequest);
    }

    private P2GatewayPortCreateRequest ReadPortCreateRequest(DeserializationStream stream)
    {
      int gatewayId = stream.ReadInt32();
      string name = stream.ReadString();
      string description = stream.ReadString();
      Guid protocolTypeId = stream.ReadGuid();
      // The protocol type id must be read first because it selects the serializer that decodes the
      // following configuration record; reading these out of order would misalign the rest of the
      // stream.
      IDeviceDataProtocolConfiguration protocolConfiguration = (new DeviceDataProtocolCofigurationReader(protocolTypeId)).Read(stream);
      Guid dataSourceTypeId = stream.ReadGuid();
      IDeviceDataProviderConfiguration dataSourceConfiguration = (new DeviceDataProviderConfigurationReader(dataSourceTypeId)).Read(stream);
      var terminals = stream.ReadCollection(stream.ReadInt32);

      return new P2GatewayPortCreateRequest(gatewayId, name, description, protocolTypeId, dataSourceTypeId,
        protocolConfiguration, dataSourceConfiguration, terminals);
    }

    /// <summary>
    /// Implemented as a public method rather than explicitly, so it is also callable directly on a
    /// P2GatewayPortsReader variable.
    /// </summary>
    public P2GatewayPortUpdateRequest Read(DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadPortUpdateRequest);
    }

    private P2GatewayPortUpdateRequest ReadPortUpdateRequest(DeserializationStream stream)
    {
      // Same layout as a create request with the port id prepended.
      int portId = stream.ReadInt32();
      int gatewayId = stream.ReadInt32();
      string name = stream.ReadString();
      string description = stream.ReadString();
      Guid protocolTypeId = stream.ReadGuid();
      IDeviceDataProtocolConfiguration protocolConfiguration = (new DeviceDataProtocolCofigurationReader(protocolTypeId)).Read(stream);
      Guid dataSourceTypeId = stream.ReadGuid();
      IDeviceDataProviderConfiguration dataSourceConfiguration = (new DeviceDataProviderConfigurationReader(dataSourceTypeId)).Read(stream);
      var terminals = stream.ReadCollection(stream.ReadInt32);

      return new P2GatewayPortUpdateRequest(portId, gatewayId, name, description, protocolTypeId, dataSourceTypeId,
        protocolConfiguration, dataSourceConfiguration, terminals);
    }
  }
}

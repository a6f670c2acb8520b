/*
 * Serializes the four gateway port messages, with each Write wrapping a private writer in
 * WriteNullableClass; P2GatewayPortsReader reads the fields back in the same order. Port DTOs and
 * info entries write configurations as byte arrays the object already holds. Create and update
 * requests encode typed configurations through DeviceDataProtocolCofigurationWriter and
 * DeviceDataProviderConfigurationWriter. Those writers throw SerializationException for an
 * unregistered type whose configuration is not raw.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Platform2.GatewayPorts.Serialization
{
  public sealed class P2GatewayPortsWriter : 
    ICustomWriter<P2GatewayPortDto>,
    ICustomWriter<P2GatewayPortInfoCollection>,
    ICustomWriter<P2GatewayPortCreateRequest>,
    ICustomWriter<P2GatewayPortUpdateRequest>
  {
    public void Write(SerializationStream stream, P2GatewayPortDto data)
    {
      stream.WriteNullableClass(data, WritePortDto);
    }

    private void WritePortDto(SerializationStream stream, P2GatewayPortDto data)
    {
      stream.Write(data.DomainPortId);
      stream.Write(data.GatewayId);
      stream.Write(data.Name);
      stream.Write(data.Description);
      stream.Write(data.ProtocolTypeId);
      stream.Write(data.DataProtocolConfiguration);
      stream.Write(data.DataSourceTypeId);
      stream.Write(data.DataProviderConfiguration);
      // Each assigned terminal is written with stream.Write and read back with ReadInt32, so the
      // elements must stay 32-bit integers.
      stream.WriteCollection(data.AssignedTerminals, stream.Write);
    }

    public void Write(SerializationStream stream, P2GatewayPortInfoCollection data)
    {
      stream.WriteNullableClass(data, WriteGatewayPortsInfos);
    }

    private void WriteGatewayPortsInfos(SerializationStream stream, P2GatewayPortInfoCollection data)
    {
      stream.WriteNullableCollection(data.Ports, WritePortInfo);
    }

    private void WritePortInfo(SerializationStream stream, P2GatewayPortInfo data)
    {
      stream.Write(data.DomainPortId);
      stream.Write(data.GatewayId);
      stream.Write(data.Name);
      stream.Write(data.ProtocolTypeId);
      stream.Write(data.DataProtocolConfiguration);
      stream.Write(data.DataSourceTypeId);
      stream.Write(data.DataProviderConfiguration);
      // The state is narrowed to a byte, so only GatewayPortState values that fit in one byte
      // survive the round trip.
      stream.Write((byte)data.PortState);
      stream.Write(data.IsStarted);
    }
    
    public void Write(SerializationStream stream, P2GatewayPortCreateRequest data)
    {
      stream.WriteNullableClass(data, WritePortCreateRequest);
    }

    private void WritePortCreateRequest(SerializationStream stream, P2GatewayPortCreateRequest data)
    {
      stream.Write(data.GatewayId);
      stream.Write(data.Name);
      stream.Write(data.Description);
      stream.Write(data.ProtocolTypeId);
      (new DeviceDataProtocolCofigurationWriter(data.ProtocolTypeId)).Write(stream, data.DataProtocolConfiguration);
      stream.Write(data.DataSourceTypeId);
      (new DeviceDataProviderConfigurationWriter(data.DataSourceTypeId)).Write(stream, data.DataProviderConfiguration);
      stream.WriteCollection(data.Terminals, stream.Write);
    }

    public void Write(SerializationStream stream, P2GatewayPortUpdateRequest data)
    {
      stream.WriteNullableClass(data, WritePortUpdateRequest);
    }

    private void WritePortUpdateRequest(SerializationStream stream, P2GatewayPortUpdateRequest data)
    {
      // The port id leads; the rest matches the create request layout field for field.
      stream.Write(data.PortId);
      stream.Write(data.GatewayId);
      stream.Write(data.Name);
      stream.Write(data.Description);
      stream.Write(data.ProtocolTypeId);
      (new DeviceDataProtocolCofigurationWriter(data.ProtocolTypeId)).Write(stream, data.DataProtocolConfiguration);
      stream.Write(data.DataSourceTypeId);
      (new DeviceDataProviderConfigurationWriter(data.DataSourceTypeId)).Write(stream, data.DataProviderConfiguration);
      stream.WriteCollection(data.Terminals, stream.Write);
    }
  }
}

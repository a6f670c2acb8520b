/*
 * Decodes a device data protocol configuration from a versioned record whose body is one byte
 * array. The decoding uses the serializer registered for the protocol type id given at
 * construction. If no serializer is registered, the bytes stay undecoded in a
 * RawProtocolConfiguration, so unknown protocols can still be written back unchanged by
 * DeviceDataProtocolCofigurationWriter.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts.Serialization
{
  public class DeviceDataProtocolCofigurationReader : ICustomReader<IDeviceDataProtocolConfiguration>
  {
    public DeviceDataProtocolCofigurationReader(Guid protocolTypeId)
    {
      _protocolTypeId = protocolTypeId;
    }

    public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
    {
      return stream.ReadNullableClassWithVersion<IDeviceDataProtocolConfiguration>(ReadProtocolConfiguration);
    }

    private IDeviceDataProtocolConfiguration ReadProtocolConfiguration(
      DeserializationStream stream, byte version)
    {
      // Only version 1, the version the matching writer records, is understood; any other version
      // throws SerializationException.
      switch(version)
      {
        case 1:
          return ReadProtocolConfiguration(stream, _protocolTypeId);
      }

      throw new SerializationException();
    }

    private IDeviceDataProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream, Guid protocolTypeId)
    {
      // The byte array is read first in every path, so the stream is past this record whether the
      // result is decoded, left raw or rejected.
      byte[] data = stream.ReadByteArray();
      IDeviceDataProtocolSerializer serializer = DeviceDataProtocolSerializationController.Instance.GetSerializer(protocolTypeId);
      if(serializer == null)
      {
        return new RawProtocolConfiguration()
        {
          Data = data
        };
      }
      var reader = serializer.GetReader();
      if(reader == null)
      {
        throw new SerializationException($"GatewayPort reader for protocol type {protocolTypeId} is not registered.");
      }
      return CustomSerializer.Instance.Deserialize(reader, data);
    }

    private readonly Guid _protocolTypeId;
  }
}

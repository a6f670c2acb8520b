/*
 * Encodes a device data protocol configuration as a version-1 record holding one byte array,
 * picking the encoding by the protocol type id given at construction. A registered serializer's
 * writer produces the bytes. Without one, only a RawProtocolConfiguration is accepted and its
 * bytes are written unchanged, mirroring DeviceDataProtocolCofigurationReader.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts.Serialization
{
  public class DeviceDataProtocolCofigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
  {
    public DeviceDataProtocolCofigurationWriter(Guid protocolType)
    {
      _protocolType = protocolType;
    }

    public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
    {
      stream.WriteNullableClassWithVersion(data, ProtocolConfigurationVersion, (serializationStream, protocolConfiguration) =>
      WriteProtocolConfiguration(serializationStream, _protocolType, protocolConfiguration));
    }

    private void WriteProtocolConfiguration(SerializationStream stream, Guid protocolType, IDeviceDataProtocolConfiguration configuration)
    {
      IDeviceDataProtocolSerializer serializer = DeviceDataProtocolSerializationController.Instance.GetSerializer(protocolType);
      // Without a registered serializer, only an already raw configuration, such as one the reader
      // left undecoded, can be written; any other type throws.
      if(serializer == null)
      {
        RawProtocolConfiguration rawPortConfiguration = configuration as RawProtocolConfiguration;
        if(rawPortConfiguration == null)
        {
          throw new SerializationException($"GatewayPort writer for protocol type {protocolType} is not registered.");
        }
        stream.Write(rawPortConfiguration.Data);
        return ;
      }
      var writer = serializer.GetWriter();
      if(writer == null)
      {
        throw new SerializationException($"GatewayPort writer for protocol type {protocolType} is not registered.");
      }
      // The configuration is serialized into its own buffer and then written as one byte array,
      // matching the ReadByteArray call on the reading side.
      byte[] buffer = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();
      stream.Write(buffer);
    }

    public static readonly byte ProtocolConfigurationVersion = 1;

    private readonly Guid _protocolType;
  }
}

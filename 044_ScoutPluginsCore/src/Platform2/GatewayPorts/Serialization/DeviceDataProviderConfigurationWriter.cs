/*
 * Encodes a device data provider configuration as a version-1 record holding one byte array,
 * choosing the encoding by the port type id given at construction. A registered serializer's
 * writer produces the bytes. Otherwise only a RawPortConfiguration is accepted and its bytes are
 * written unchanged, matching what DeviceDataProviderConfigurationReader returns for unregistered
 * types.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts.Serialization
{
  public class DeviceDataProviderConfigurationWriter : ICustomWriter<IDeviceDataProviderConfiguration>
  {
    public DeviceDataProviderConfigurationWriter(Guid portType)
    {
      _portType = portType;
    }

    public void Write(SerializationStream stream, IDeviceDataProviderConfiguration data)
    {
      stream.WriteNullableClassWithVersion(data, DataProviderConfigurationVersion, (serializationStream, providerConfiguration) =>
      WritePortConfiguration(serializationStream, _portType, providerConfiguration));
    }

    private void WritePortConfiguration(SerializationStream stream, Guid portType, IDeviceDataProviderConfiguration configuration)
    {
      IDeviceDataProviderSerializer serializer = DeviceDataProviderSerializationController.Instance.GetSerializer(portType);
      if (serializer == null)
      {
        // The cast yields null for any other configuration type, which then throws
        // SerializationException.
        RawPortConfiguration rawPortConfiguration = configuration as RawPortConfiguration;
        if (rawPortConfiguration == null)
        {
          throw new SerializationException($"GatewayPort writer for type {portType} is not registered.");
        }
        stream.Write(rawPortConfiguration.Data);
        return;
      }
      var writer = serializer.GetWriter();
      if (writer == null)
      {
        throw new SerializationException($"GatewayPort writer for type {portType} is not registered.");
      }
      // Serializing to a separate buffer first lets the payload be written as one byte array,
      // which the reader gets back with ReadByteArray before decoding it.
      byte[] buffer = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();
      stream.Write(buffer);
    }

    public static readonly byte DataProviderConfigurationVersion = 1;

    private readonly Guid _portType;
  }
}

/*
 * Decodes a device data provider configuration from a versioned record holding one byte array,
 * using the serializer registered for the port type id given at construction. With no registered
 * serializer, the bytes are kept undecoded in a RawPortConfiguration, which
 * DeviceDataProviderConfigurationWriter can write back unchanged.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.TerminalGateway.Ports;

namespace Scout.Plugins.Core.Platform2.GatewayPorts.Serialization
{
  public class DeviceDataProviderConfigurationReader : ICustomReader<IDeviceDataProviderConfiguration>
  {
    public DeviceDataProviderConfigurationReader(Guid portTypeId)
    {
      _portTypeId = portTypeId;
    }

    public IDeviceDataProviderConfiguration Read(DeserializationStream stream)
    {
      return stream.ReadNullableClassWithVersion<IDeviceDataProviderConfiguration>(ReadPortConfiguration);
    }

    private IDeviceDataProviderConfiguration ReadPortConfiguration(
      DeserializationStream stream, byte version)
    {
      // Only version 1, the value DeviceDataProviderConfigurationWriter records, is accepted;
      // other versions throw SerializationException.
      switch (version)
      {
        case 1:
          return ReadPortConfiguration(stream, _portTypeId);
      }

      throw new SerializationException();
    }

    private IDeviceDataProviderConfiguration ReadPortConfiguration(DeserializationStream stream, Guid portTypeId)
    {
      byte[] data = stream.ReadByteArray();
      IDeviceDataProviderSerializer serializer = DeviceDataProviderSerializationController.Instance.GetSerializer(portTypeId);
      if (serializer == null)
      {
        return new RawPortConfiguration()
        {
          Data = data
        };
      }
      // A registered serializer without a reader is treated as an error rather than falling back
      // to raw bytes.
      var reader = serializer.GetReader();
      if (reader == null)
      {
        throw new SerializationException($"GatewayPort reader for type {portTypeId} is not registered.");
      }
      return CustomSerializer.Instance.Deserialize(reader, data);
    }

    private readonly Guid _portTypeId;
  }
}

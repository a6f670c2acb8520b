/*
 * Reads a Teltonika configuration: a null marker and then one boolean, the accept-unregistered
 * flag. This matches what the Teltonika writer emits.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Teltonika.Serialization {
  internal class TeltonikaProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration> {

    public IDeviceDataProtocolConfiguration Read (DeserializationStream stream)
    {
      return stream.ReadNullableClass(ReadProtocolConfiguration);
    }

    private static TeltonikaProtocolConfiguration ReadProtocolConfiguration (DeserializationStream stream)
    {
      return new TeltonikaProtocolConfiguration(stream.ReadBoolean());
    }
  }
}

/*
 * Reads an Omnicomm configuration back from a stream: a null marker, then two booleans. The
 * booleans come in the same order the writer emits them, accept-unregistered first and then
 * logging.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Omnicomm.Serialization {
  public class OmnicommProtocolConfigurationReader : ICustomReader<IDeviceDataProtocolConfiguration> {

    public IDeviceDataProtocolConfiguration Read (DeserializationStream stream)
    {
      // The nullable wrapper matches the writer's WriteNullableClass, so a configuration written
      // as null comes back as null.
      return stream.ReadNullableClass(ReadProtocolConfigurationWithVersion);
    }

    /// <summary>
    /// Goes straight to the field reader, with no prefix read before the booleans.
    /// </summary>
    private static OmnicommProtocolConfiguration ReadProtocolConfigurationWithVersion (DeserializationStream stream)
    {
      return ReadProtocolConfiguration(stream);
    }

    private static OmnicommProtocolConfiguration ReadProtocolConfiguration (DeserializationStream stream)
    {
      var acceptUnregisteredTerminals = stream.ReadBoolean();
      var isLogEnabled = stream.ReadBoolean();

      return new OmnicommProtocolConfiguration(acceptUnregisteredTerminals, isLogEnabled);
    }
  }
}

/*
 * Writes an Omnicomm configuration as a null marker followed, when present, by two booleans that
 * the matching reader reads back in the same order.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Omnicomm.Serialization {
  public class OmnicommProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration> {

    public void Write (SerializationStream stream, IDeviceDataProtocolConfiguration data)
    {
      {
        var omnicommConfiguration = data as OmnicommProtocolConfiguration;
        // Null, or a configuration of any other type, is written as a null marker.
        stream.WriteNullableClass(omnicommConfiguration, WriteProtocolConfiguration);
      }
    }

    private static void WriteProtocolConfiguration (SerializationStream stream, OmnicommProtocolConfiguration data)
    {
      // The order matters: the reader reads the accept-unregistered flag first and the logging
      // flag second, so swapping these lines would swap the two settings on load.
      stream.Write(data.AcceptUnregisteredTerminals);
      stream.Write(data.IsLogEnabled);
    }
  }
}

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Teltonika.Serialization {
  public class TeltonikaProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration> {

    /// <summary>
    /// Data of any other configuration type is written as a null marker, as null is.
    /// </summary>
    public void Write (SerializationStream stream, IDeviceDataProtocolConfiguration data)
    {
      {
        var teltonikaConfiguration = data as TeltonikaProtocolConfiguration;
        // The nullable wrapper lets ReadNullableClass on the reader side restore the object.
        stream.WriteNullableClass(teltonikaConfiguration, WriteProtocolConfiguration);
      }
    }

    private static void WriteProtocolConfiguration (SerializationStream stream, TeltonikaProtocolConfiguration data)
    {
      // Only field written; adding one here needs the same read in the reader, in the same order.
      stream.Write(data.AcceptUnregisteredTerminals);
    }
  }
}

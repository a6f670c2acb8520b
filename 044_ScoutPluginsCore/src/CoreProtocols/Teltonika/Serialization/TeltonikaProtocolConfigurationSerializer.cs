/*
 * Pairs the Teltonika reader and writer behind one serializer interface. Each is created once per
 * serializer instance, and every call returns that same object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Teltonika.Serialization {
  public class TeltonikaProtocolConfigurationSerializer : IDeviceDataProtocolSerializer {

    private readonly TeltonikaProtocolConfigurationReader _reader = new TeltonikaProtocolConfigurationReader();
    private readonly TeltonikaProtocolConfigurationWriter _writer = new TeltonikaProtocolConfigurationWriter();

    public ICustomReader<IDeviceDataProtocolConfiguration> GetReader ()
    {
      return _reader;
    }

    public ICustomWriter<IDeviceDataProtocolConfiguration> GetWriter ()
    {
      return _writer;
    }
  }
}

/*
 * Pairs the Omnicomm reader and writer behind one serializer interface. Each is created once per
 * serializer instance, and every call returns that same object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Omnicomm.Serialization {
  public class OmnicommProtocolConfigurationSerializer : IDeviceDataProtocolSerializer {

    private readonly OmnicommProtocolConfigurationReader _reader = new OmnicommProtocolConfigurationReader();
    private readonly OmnicommProtocolConfigurationWriter _writer = new OmnicommProtocolConfigurationWriter();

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

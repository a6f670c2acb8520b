/*
 * Gives the Teltonika protocol fixed text, returning the same constant string for its name, title
 * and description.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Teltonika {
  public class TeltonikaProtocolDescriptor : IDeviceDataProtocolDescriptor {

    public string Name
    {
      get { return "Teltonika"; }
    }

    public string Title
    {
      get { return "Teltonika"; }
    }

    public string Description
    {
      get { return "Teltonika"; }
    }
  }
}

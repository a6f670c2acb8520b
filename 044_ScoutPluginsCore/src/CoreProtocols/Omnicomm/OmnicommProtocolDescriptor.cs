/*
 * Gives the Omnicomm protocol fixed text, returning the same constant string for its name, title
 * and description on every read.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Omnicomm {
  public class OmnicommProtocolDescriptor : IDeviceDataProtocolDescriptor {

    public string Name
    {
      get { return "Omnicomm"; }
    }

    public string Title
    {
      get { return "Omnicomm"; }
    }

    public string Description
    {
      get { return "Omnicomm"; }
    }
  }
}

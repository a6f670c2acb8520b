/*
 * Gives the Navtelecom protocol fixed text: an internal name, a short title and a description, all
 * constant strings returned on every read.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Navtelecom {
  public class NavtelecomProtocolDescriptor : IDeviceDataProtocolDescriptor {

    public string Name
    {
      get { return "Navtelecom NTCB"; }
    }

    public string Title
    {
      get { return "Navtelecom"; }
    }

    public string Description
    {
      get { return "Navtelecom NTCB v3"; }
    }
  }
}

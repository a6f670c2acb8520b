/*
 * Holds one immutable Navtelecom setting, whether unregistered terminals are accepted, and reports
 * that same flag as the answer to the extra-filter query.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Navtelecom {
  public class NavtelecomProtocolConfiguration : IDeviceDataProtocolConfiguration, IDeviceDataProtocolConfigurationExtraFilter {

    public readonly bool AcceptUnregisteredTerminals;

    public NavtelecomProtocolConfiguration (bool acceptUnregisteredTerminals)
    {
      AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
    }

    public bool IsFilteringByAllDb ()
    {
      return AcceptUnregisteredTerminals;
    }
  }
}

/*
 * Holds one immutable Teltonika setting, accepting unregistered terminals, and returns it from the
 * extra-filter query. The parameterless constructor leaves the setting off.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Teltonika {
  public class TeltonikaProtocolConfiguration : IDeviceDataProtocolConfiguration, IDeviceDataProtocolConfigurationExtraFilter {

    public readonly bool AcceptUnregisteredTerminals;

    public TeltonikaProtocolConfiguration (bool acceptUnregisteredTerminals)
    {
      AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
    }

    public TeltonikaProtocolConfiguration ()
    {
      AcceptUnregisteredTerminals = false;
    }

    public bool IsFilteringByAllDb ()
    {
      return AcceptUnregisteredTerminals;
    }
  }
}

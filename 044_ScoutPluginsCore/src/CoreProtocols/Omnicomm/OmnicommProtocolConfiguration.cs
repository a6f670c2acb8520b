/*
 * Holds the immutable Omnicomm settings: accepting unregistered terminals and logging. The
 * serializer classes write and read these two flags. The extra-filter query returns only the first
 * flag.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Omnicomm {
  public class OmnicommProtocolConfiguration : IDeviceDataProtocolConfiguration, IDeviceDataProtocolConfigurationExtraFilter {

    public readonly bool AcceptUnregisteredTerminals;
    public readonly bool IsLogEnabled;

    public OmnicommProtocolConfiguration (bool acceptUnregisteredTerminals, bool isLogEnabled)
    {
      AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
      IsLogEnabled = isLogEnabled;
    }

    /// <summary>
    /// With no arguments, both flags are off.
    /// </summary>
    public OmnicommProtocolConfiguration ()
    {
      AcceptUnregisteredTerminals = false;
      IsLogEnabled = false;
    }

    public bool IsFilteringByAllDb ()
    {
      return AcceptUnregisteredTerminals;
    }
  }
}

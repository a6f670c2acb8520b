/*
 * Holds one immutable ScoutOpen protocol setting, whether unregistered terminals are accepted, and
 * exposes it again through the extra-filter interface.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutOpen
{
    public class ScoutOpenProtocolConfiguration : IDeviceDataProtocolConfiguration,
                                                   IDeviceDataProtocolConfigurationExtraFilter
    {
        public readonly bool AcceptUnregisteredTerminals;

        public ScoutOpenProtocolConfiguration(bool acceptUnregisteredTerminals)
        {
            AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
        }

        /// <summary>
        /// Returns the stored flag unchanged, so it is true exactly when unregistered terminals are
        /// accepted.
        /// </summary>
        public bool IsFilteringByAllDb()
        {
            return AcceptUnregisteredTerminals;
        }
    }
}

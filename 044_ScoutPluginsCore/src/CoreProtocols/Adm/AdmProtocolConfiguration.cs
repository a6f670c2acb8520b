/*
 * Holds ADM protocol settings: the constructor fixes whether unregistered terminals are accepted,
 * and IsFilteringByAllDb returns that same flag.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.Adm
{
	public class AdmProtocolConfiguration : IDeviceDataProtocolConfiguration, IDeviceDataProtocolConfigurationExtraFilter
	{
		public readonly bool AcceptUnregisteredTerminals;

		public AdmProtocolConfiguration(bool acceptUnregisteredTerminals)
		{
			AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
		}

		public bool IsFilteringByAllDb()
		{
			return AcceptUnregisteredTerminals;
		}
	}
}

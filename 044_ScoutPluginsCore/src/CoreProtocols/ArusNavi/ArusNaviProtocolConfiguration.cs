/*
 * Carries the single ArusNavi setting, whether unregistered terminals are accepted, which is fixed
 * at construction and off by default.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ArusNavi
{
	public class ArusNaviProtocolConfiguration : IDeviceDataProtocolConfiguration, IDeviceDataProtocolConfigurationExtraFilter
	{
		public readonly bool AcceptUnregisteredTerminals;

		public ArusNaviProtocolConfiguration(bool acceptUnregisteredTerminals)
		{
			AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
		}

		public ArusNaviProtocolConfiguration()
		{
			AcceptUnregisteredTerminals = false;
		}

		/// <summary>
		/// Reports the extra filter as on exactly when AcceptUnregisteredTerminals is set, so the
		/// two cannot differ.
		/// </summary>
		public bool IsFilteringByAllDb()
		{
			return AcceptUnregisteredTerminals;
		}
	}
}

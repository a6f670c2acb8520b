/*
 * Holds two immutable TaltetixIPS 2.0 settings, accepting unregistered terminals and logging. Only
 * the first is reported through the extra-filter interface.
 */
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0
{
    public class TaltetixIPS_2_0_ProtocolConfiguration : IDeviceDataProtocolConfiguration,
                                                        IDeviceDataProtocolConfigurationExtraFilter
    {
        public readonly bool AcceptUnregisteredTerminals;
	    public readonly bool IsLogEnabled;

        public TaltetixIPS_2_0_ProtocolConfiguration(bool acceptUnregisteredTerminals, bool isLogEnabled)
        {
            AcceptUnregisteredTerminals = acceptUnregisteredTerminals;
            IsLogEnabled = isLogEnabled;
        }

	    /// <summary>
	    /// The parameterless form leaves both flags off, the same as passing false, false.
	    /// </summary>
	    public TaltetixIPS_2_0_ProtocolConfiguration()
	    {
		    AcceptUnregisteredTerminals = false;
		    IsLogEnabled = false;
	    }

        /// <summary>
        /// Ignores IsLogEnabled, so only the accept flag decides the result.
        /// </summary>
        public bool IsFilteringByAllDb()
        {
            return AcceptUnregisteredTerminals;
        }
    }
}

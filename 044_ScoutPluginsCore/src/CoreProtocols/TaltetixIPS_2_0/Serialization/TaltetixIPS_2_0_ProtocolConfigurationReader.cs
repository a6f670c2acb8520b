/*
 * Restores a TaltetixIPS 2.0 configuration from a stream written by the matching writer. No
 * version is read. The nullable-class helper calls back straight into reading two booleans in a
 * fixed order.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0.Serialization
{
    public class TaltetixIPS_2_0_ProtocolConfigurationReader : Scout.Infrastructure.Serialization.ICustomReader<IDeviceDataProtocolConfiguration>
    {
        public IDeviceDataProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass<TaltetixIPS_2_0_ProtocolConfiguration>(ReadProtocolConfigurationWithVersion);
        }

        /// <summary>
        /// Takes no version argument and only forwards to ReadProtocolConfiguration.
        /// </summary>
        private static TaltetixIPS_2_0_ProtocolConfiguration ReadProtocolConfigurationWithVersion(DeserializationStream stream)
        {
            return ReadProtocolConfiguration(stream);
        }

        private static TaltetixIPS_2_0_ProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream)
        {
            // The order must mirror the writer: accept-unregistered first, then log enabled.
            // Swapping the two reads would silently exchange the flags.
            var acceptUnregisteredTerminals = stream.ReadBoolean();
	        var isLogEnabled = stream.ReadBoolean();

            return new TaltetixIPS_2_0_ProtocolConfiguration(acceptUnregisteredTerminals,isLogEnabled);
        }
    }
}

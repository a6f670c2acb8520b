/*
 * Writes a TaltetixIPS 2.0 configuration as a nullable class with no version tag. The content is
 * two booleans, accept-unregistered then log enabled, in the order the reader reads them back.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.TaltetixIPS_2_0.Serialization
{
    public class TaltetixIPS_2_0_ProtocolConfigurationWriter : Scout.Infrastructure.Serialization.ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            var protocolConfiguration = data as TaltetixIPS_2_0_ProtocolConfiguration;

            // Data of any other configuration type, or null, writes only a null marker to the stream.
            stream.WriteNullableClass(protocolConfiguration, WriteProtocolConfiguration);
        }

        /// <summary>
        /// Any change to this sequence must be made in the reader too, because no version marks
        /// which layout was stored.
        /// </summary>
        private static void WriteProtocolConfiguration(SerializationStream stream, TaltetixIPS_2_0_ProtocolConfiguration data)
        {
            stream.Write(data.AcceptUnregisteredTerminals);
	        stream.Write(data.IsLogEnabled);
        }
    }
}

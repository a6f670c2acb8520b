/*
 * Writes a Scout Beacon configuration with version 1 through WriteNullableClassWithVersion, the
 * counterpart of the reader's ReadNullableClassWithVersion. The body holds only the LBS API key
 * string.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.CoreProtocols.ScoutBeacon.Serialization
{
    public class ScoutBeaconProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        /// <summary>
        /// Must equal a version the reader recognises, and the reader handles only 1.
        /// </summary>
        private const byte WriterVersion = 1;

        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            stream.WriteNullableClassWithVersion(data as ScoutBeaconProtocolConfiguration, WriterVersion, ReadProtocolConfiguration);
        }

        private void ReadProtocolConfiguration(SerializationStream stream, ScoutBeaconProtocolConfiguration data)
        {
            stream.Write(data.LbsApiKey);
        }
    }
}

using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Protocols;


namespace Scout.Plugins.Core.CoreProtocols.Galileo.Serialization
{
    public class GalileoProtocolConfigurationWriter : ICustomWriter<IDeviceDataProtocolConfiguration>
    {
        /// <summary>
        /// Null or a configuration of another protocol is written as a null marker,
        /// so Read can read such output back symmetrically.
        /// </summary>
        public void Write(SerializationStream stream, IDeviceDataProtocolConfiguration data)
        {
            var configuration = data as GalileoProtocolConfiguration;
            stream.WriteNullableClass(configuration, WriteProtocolConfiguration);
        }

        /// <summary>
        /// The field order must stay in step with ReadProtocolConfiguration.
        /// </summary>
        private static void WriteProtocolConfiguration(SerializationStream stream, GalileoProtocolConfiguration data)
        {
            stream.Write(data.AcceptUnregisteredTerminals);
            stream.Write(data.IsLogEnabled);
        }
    }
}

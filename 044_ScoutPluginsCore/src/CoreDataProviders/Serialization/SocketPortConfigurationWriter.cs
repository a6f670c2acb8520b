/*
 * Writes socket port configurations in binary as port, connection timeout and receive timeout,
 * through the nullable-class path. It also serves as the writer for the generic data provider
 * configuration interface by casting to the socket type first.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;

namespace Scout.Plugins.Core.CoreDataProviders.Serialization
{
    public class SocketPortConfigurationWriter : ICustomWriter<SocketPortConfiguration>, ICustomWriter<IDeviceDataProviderConfiguration>
    {
        public void Write(SerializationStream stream, SocketPortConfiguration data)
        {
            stream.WriteNullableClass(data, WriteConfiguration);
        }

        private static void WriteConfiguration(SerializationStream stream, SocketPortConfiguration configuration)
        {
            stream.Write(configuration.PortNumber);
            stream.Write(configuration.ConnectionTimeout);
            stream.Write(configuration.ReceiveTimeout);
        }

        void ICustomWriter<IDeviceDataProviderConfiguration>.Write(SerializationStream stream, IDeviceDataProviderConfiguration data)
        {
            // The as cast gives null for any configuration that is not a SocketPortConfiguration,
            // so such objects reach the nullable-class path as null instead of throwing a cast
            // exception.
            Write(stream, data as SocketPortConfiguration);
        }
    }
}

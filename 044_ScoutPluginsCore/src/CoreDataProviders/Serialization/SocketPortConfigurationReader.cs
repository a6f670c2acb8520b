/*
 * Reads a socket port configuration in the writer's order, after the null check in
 * ReadNullableClass: port as an unsigned 32-bit number, then the connection timeout, then the
 * receive timeout.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreDataProviders.Serialization
{
    public class SocketPortConfigurationReader : ICustomReader<SocketPortConfiguration>
    {
        public SocketPortConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        private static SocketPortConfiguration ReadConfiguration(DeserializationStream stream)
        {
            // The port is read as UInt32 to match the uint PortNumber that the writer stores.
            var port = stream.ReadUInt32();
            var connectionTimeout = stream.ReadTimeSpan();
            var receiveTimeout = stream.ReadTimeSpan();

            return new SocketPortConfiguration
            {
                PortNumber = port,
                ConnectionTimeout = connectionTimeout,
                ReceiveTimeout = receiveTimeout
            };
        }
    }
}

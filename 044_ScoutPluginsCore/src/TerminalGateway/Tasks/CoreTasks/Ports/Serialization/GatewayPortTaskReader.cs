/*
 * Turns bytes back into port-task objects: a configuration made of an operation byte, an optional
 * port id and an optional full GatewayPort, and a state made of a single port id. Every Read entry
 * point, typed or interface-typed, goes through ReadNullableClass with one of two shared private
 * methods, so the byte layout is the same whichever interface the caller holds. The order read
 * here must match GatewayPortTaskWriter field for field.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Ports.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports.Serialization
{
    public class GatewayPortTaskReader : ICustomReader<GatewayPortTaskConfiguration>, ICustomReader<GatewayPortTaskStateConfiguration>, ICustomReader<IGatewayTaskConfiguration>, ICustomReader<IGatewayTaskStateConfiguration>
    {
        /// <summary>
        /// One GatewayPortReader per task reader, reused for every embedded port this instance
        /// reads.
        /// </summary>
        private readonly GatewayPortReader _portReader = new GatewayPortReader();

        /// <summary>
        /// Десериализация параметров задачи на работу с портами
        /// </summary>
        /// <param name="stream">Поток</param>
        GatewayPortTaskConfiguration ICustomReader<GatewayPortTaskConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }
        /// <summary>
        /// Десериализация параметров состония задачи на работу с портами
        /// </summary>
        /// <param name="stream"></param>
        GatewayPortTaskStateConfiguration ICustomReader<GatewayPortTaskStateConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStateConfiguration);
        }
        private GatewayPortTaskConfiguration ReadConfiguration(DeserializationStream stream)
        {
            // The byte is cast straight to GatewayPortOperation, so it matches only while the enum
            // values fit in a single byte, as the writer narrows them.
            var taskType = (GatewayPortOperation)stream.ReadByte();
            var portId = stream.ReadNullable(stream.ReadGuid);
            // The full port follows the id and is decoded by CustomSerializer with the shared port
            // reader; id and port are read independently, so either may be present without the
            // other.
            var port = stream.ReadNullableClass(ReadGatewayPort);

            return new GatewayPortTaskConfiguration
            {
                Operation = taskType,
                PortId = portId,
                Port = port
            };
        }

        private GatewayPort ReadGatewayPort(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<GatewayPort>(_portReader, stream);
        }

        private static GatewayPortTaskStateConfiguration ReadStateConfiguration(DeserializationStream stream)
        {
            var portId = stream.ReadGuid();
            return new GatewayPortTaskStateConfiguration { PortId = portId };
        }
        IGatewayTaskConfiguration ICustomReader<IGatewayTaskConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }
        IGatewayTaskStateConfiguration ICustomReader<IGatewayTaskStateConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStateConfiguration);
        }
    }
}

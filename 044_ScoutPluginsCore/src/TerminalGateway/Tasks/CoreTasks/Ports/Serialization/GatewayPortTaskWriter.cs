/*
 * Writes port-task configuration and state objects in the byte layout GatewayPortTaskReader
 * expects: for a configuration, the operation byte, then the optional port id, then the optional
 * GatewayPort; for a state, just the port id. The public Write overloads each wrap the body in
 * WriteNullableClass, and the interface-typed overloads cast down with as and forward to them.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Ports.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports.Serialization
{
    public class GatewayPortTaskWriter : ICustomWriter<GatewayPortTaskConfiguration>, ICustomWriter<GatewayPortTaskStateConfiguration>, ICustomWriter<IGatewayTaskConfiguration>, ICustomWriter<IGatewayTaskStateConfiguration>
    {
        private readonly GatewayPortWriter _portWriter = new GatewayPortWriter();

        /// <summary>
        /// Сериализация параметров задачи на работу с портами
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="data">Параметры</param>
        public void Write(SerializationStream stream, GatewayPortTaskConfiguration data)
        {
            stream.WriteNullableClass(data, WriteGatewayPortTaskConfiguration);
        }
        private void WriteGatewayPortTaskConfiguration(SerializationStream stream, GatewayPortTaskConfiguration data)
        {
            // The enum is narrowed to one byte, so only operation values from 0 to 255 survive the
            // round trip.
            stream.Write((byte)data.Operation);
            stream.WriteNullable(data.PortId, stream.Write);
            stream.WriteNullableClass(data.Port, WriteGatewayPortDto);
        }

        private void WriteGatewayPortDto(SerializationStream stream, GatewayPort port)
        {
            CustomSerializer.Instance.Serialize(_portWriter, stream, port);
        }

        /// <summary>
        /// Сериализация параметров состояния задачи на работу с портами
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="data">Парметры</param>
        public void Write(SerializationStream stream, GatewayPortTaskStateConfiguration data)
        {
            stream.WriteNullableClass(data, WriteGatewayPortCreationTaskStateConfiguration);
        }
        private void WriteGatewayPortCreationTaskStateConfiguration(SerializationStream stream, GatewayPortTaskStateConfiguration data)
        {
            // Written as a bare Guid with no presence flag, matching the plain ReadGuid in the
            // reader.
            stream.Write(data.PortId);
        }

        public void Write(SerializationStream stream, IGatewayTaskConfiguration data)
        {
            // An object of any other IGatewayTaskConfiguration type becomes null after the as
            // cast, so it is written the same way as a missing configuration.
            Write(stream, data as GatewayPortTaskConfiguration);
        }
        public void Write(SerializationStream stream, IGatewayTaskStateConfiguration data)
        {
            // Same cast rule for state objects: only a GatewayPortTaskStateConfiguration keeps its
            // data.
            Write(stream, data as GatewayPortTaskStateConfiguration);
        }
    }
}

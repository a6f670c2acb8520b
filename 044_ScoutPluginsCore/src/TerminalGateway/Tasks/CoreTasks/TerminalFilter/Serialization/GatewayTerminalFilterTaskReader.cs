/*
 * Reads terminal-filter task data for the generic gateway task readers. Only the interface-typed
 * Read methods exist, each wrapping a private body in ReadNullableClass; the configuration body is
 * a single operation byte and the state body reads nothing at all.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.TerminalFilter.Serialization
{
    internal class GatewayTerminalFilterTaskReader : ICustomReader<IGatewayTaskConfiguration>, ICustomReader<IGatewayTaskStateConfiguration>
    {
        IGatewayTaskConfiguration ICustomReader<IGatewayTaskConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGatewayTerminalFilterTaskConfiguration);
        }
        IGatewayTaskStateConfiguration ICustomReader<IGatewayTaskStateConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGatewayTerminalFilterTaskStateConfiguration);
        }

        /// <summary>
        /// Десериализация параметров задачи терминального фильтра
        /// </summary>
        /// <param name="stream">Поток</param>
        private GatewayTerminalFilterTaskConfiguration ReadGatewayTerminalFilterTaskConfiguration(DeserializationStream stream)
        {
            // This byte is the whole configuration payload, so the writing side must emit exactly
            // one byte for the body.
            var taskType = (GatewayTerminalFilterOperation)stream.ReadByte();

            return new GatewayTerminalFilterTaskConfiguration
            {
                Operation = taskType
            };
        }

        /// <summary>
        /// Десериализация параметров состония задачи терминального фильтра
        /// </summary>
        /// <param name="stream"></param>
        private GatewayTerminalFilterTaskStateConfiguration ReadGatewayTerminalFilterTaskStateConfiguration(DeserializationStream stream)
        {
            // The state type carries no fields, so no bytes are consumed from the stream and a
            // fresh empty object is returned each time this body runs.
            return new GatewayTerminalFilterTaskStateConfiguration();
        }
    }
}

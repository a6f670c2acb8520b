/*
 * Writes terminal filter task settings and task state for the generic gateway task writer
 * interfaces. The configuration is encoded as its operation byte after a nullable marker, and the
 * state as a nullable marker with no body.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.TerminalFilter.Serialization
{
    /// <summary>
    /// Контроллер сериализации для задачи фильтрации
    /// </summary>
    internal class GatewayTerminalFilterTaskWriter : ICustomWriter<IGatewayTaskConfiguration>,
        ICustomWriter<IGatewayTaskStateConfiguration>
    {
        public void Write(SerializationStream stream, IGatewayTaskConfiguration data)
        {
            // The 'as' cast means a configuration of any other type is written the same way as
            // null.
            stream.WriteNullableClass(data as GatewayTerminalFilterTaskConfiguration,
                WriteGatewayTerminalFilterTaskConfiguration);
        }

        public void Write(SerializationStream stream, IGatewayTaskStateConfiguration data)
        {
            stream.WriteNullableClass(data as GatewayTerminalFilterTaskStateConfiguration, WriteGatewayTerminalFilterTaskStateConfiguration);
        }

        #region Private methods

        private void WriteGatewayTerminalFilterTaskConfiguration(SerializationStream stream, GatewayTerminalFilterTaskConfiguration data)
        {
            // Only the operation is stored, narrowed to one byte.
            stream.Write((byte) data.Operation);
        }

        /// <summary>
        /// The state has no fields to store, so only the nullable marker written by Write reaches
        /// the stream.
        /// </summary>
        private void WriteGatewayTerminalFilterTaskStateConfiguration(SerializationStream stream, GatewayTerminalFilterTaskStateConfiguration data)
        {
            // Nothing
        }
        

        #endregion
    }
}

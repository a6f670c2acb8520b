/*
 * Binds the port-task writer and reader to IGatewayTaskConfigurationSerializer, so that
 * GatewayTaskReader and GatewayTaskWriter can fetch them once GetSerializer resolves a task type
 * to this class. Each getter returns one of two fields created once per serializer, and the task
 * and state getters share the same object because each class implements both interfaces.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports.Serialization
{
    public class GatewayPortTaskSerializer : IGatewayTaskConfigurationSerializer
    {
        private readonly GatewayPortTaskWriter _writer = new GatewayPortTaskWriter();
        private readonly GatewayPortTaskReader _reader = new GatewayPortTaskReader();

        public ICustomWriter<IGatewayTaskConfiguration> GetTaskWriter()
        {
            return _writer;
        }
        public ICustomReader<IGatewayTaskConfiguration> GetTaskReader()
        {
            return _reader;
        }
        public ICustomWriter<IGatewayTaskStateConfiguration> GetTaskStateWriter()
        {
            return _writer;
        }
        public ICustomReader<IGatewayTaskStateConfiguration> GetTaskStateReader()
        {
            return _reader;
        }
    }
}

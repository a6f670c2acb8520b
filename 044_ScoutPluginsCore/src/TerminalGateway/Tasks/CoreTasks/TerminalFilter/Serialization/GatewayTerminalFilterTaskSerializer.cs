/*
 * Hands out the terminal-filter writer and reader through IGatewayTaskConfigurationSerializer, so
 * GatewayTaskReader and GatewayTaskWriter can use them once GetSerializer resolves a task type to
 * this class. Each getter returns a field created once per serializer, and the task and state
 * getters return the same writer or reader object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.TerminalFilter.Serialization
{
    public class GatewayTerminalFilterTaskSerializer : IGatewayTaskConfigurationSerializer
    {
        private readonly GatewayTerminalFilterTaskWriter _writer = new GatewayTerminalFilterTaskWriter();
        private readonly GatewayTerminalFilterTaskReader _reader = new GatewayTerminalFilterTaskReader();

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

/*
 * Binds the translation-task writer and reader to IGatewayTaskConfigurationSerializer for
 * GatewayTaskReader and GatewayTaskWriter once GetSerializer resolves a task type to this class.
 * Both objects are created once per serializer, and the task and state getters return the same
 * instance because each class implements both interfaces.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations.Serialization
{
    public class GatewayTranslationTaskSerializer : IGatewayTaskConfigurationSerializer
    {
        private readonly GatewayTranslationTaskWriter _writer = new GatewayTranslationTaskWriter();
        private readonly GatewayTranslationTaskReader _reader = new GatewayTranslationTaskReader();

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

/*
 * Supplies a writer and a reader for gateway task configurations, plus a second pair for task
 * state configurations, all typed as ICustomWriter and ICustomReader.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.Serialization
{
    public interface IGatewayTaskConfigurationSerializer
    {
        ICustomWriter<IGatewayTaskConfiguration> GetTaskWriter();
        ICustomReader<IGatewayTaskConfiguration> GetTaskReader();
        ICustomWriter<IGatewayTaskStateConfiguration> GetTaskStateWriter();
        ICustomReader<IGatewayTaskStateConfiguration> GetTaskStateReader();
    }
}

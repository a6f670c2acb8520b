namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    /// <summary>
    /// State of a gateway task; serialized by the serializer registered for its task type.
    /// </summary>
    public interface IGatewayTaskStateConfiguration
    {
    }
}

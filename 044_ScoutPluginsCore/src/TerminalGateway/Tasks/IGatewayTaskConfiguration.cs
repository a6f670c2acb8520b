namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    /// <summary>
    /// Parameters of a gateway task; serialized by the serializer registered for its task type.
    /// </summary>
    public interface IGatewayTaskConfiguration
    {
    }
}

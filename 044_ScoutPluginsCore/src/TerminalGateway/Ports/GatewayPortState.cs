namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// The port, translation, channel and protocol state types share the same four values, but they
    /// are separate types.
    /// </summary>
    public enum GatewayPortState : byte
    {
        Unknown = 0,
        OK = 1,
        Warning = 2,
        Error = 3
    }
}

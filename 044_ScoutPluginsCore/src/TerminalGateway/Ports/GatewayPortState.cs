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
        Error = 3,
        /// <summary>
        /// Given by the manager to a port it has just added or stopped, until the gateway reports
        /// its state; shown like Unknown.
        /// </summary>
        NotStarted = 4
    }
}

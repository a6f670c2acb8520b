/*
 * Pairs one gateway port with a flag for starting it on gateway init; GatewayWriter writes the
 * port first, then the flag.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    using Scout.Plugins.Core.TerminalGateway.Ports;

    public class GatewayPortConfig
    {
        public GatewayPortConfig(GatewayPort port, bool startOnGatewayInit)
        {
            this.Port = port;
            this.StartOnGatewayInit = startOnGatewayInit;
        }
        public GatewayPort Port { get; private set; }

        public bool StartOnGatewayInit { get; private set; }
    }
}

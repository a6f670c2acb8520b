namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Login, password, name and description for a new gateway.
    /// </summary>
    public sealed class GatewayCreationRequestV2
    {
        public string Login { get; set; }

        public string Password { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}

/*
 * Holds a gateway's port and translation entries, each paired with a start-on-init flag;
 * GatewayWriter encodes the ports before the translations.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    using System.Collections.Generic;

    public class GatewayConfig
    {
        public IReadOnlyList<GatewayPortConfig> Ports { get; private set; }

        public IReadOnlyList<GatewayTranslationConfig> Translations { get; private set; }

        public GatewayConfig(IReadOnlyList<GatewayPortConfig> ports, IReadOnlyList<GatewayTranslationConfig> translations)
        {
            this.Ports = ports;
            this.Translations = translations;
        }
    }
}

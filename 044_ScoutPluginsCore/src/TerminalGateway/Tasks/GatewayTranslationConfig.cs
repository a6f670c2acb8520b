/*
 * Pairs a gateway translation with its start-on-init flag. Unlike the port counterpart, both
 * properties have public setters and can be changed after construction.
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    using Scout.Plugins.Core.Translations;

    public class GatewayTranslationConfig
    {
        public GatewayTranslation Translation { get; set; }

        public bool StartOnGatewayInit { get; set; }

        public GatewayTranslationConfig(GatewayTranslation translation, bool startOnGatewayInit)
        {
            this.Translation = translation;
            this.StartOnGatewayInit = startOnGatewayInit;
        }  
    }
}

/*
 * Two request types that address gateway translations: one carries a gateway id and the
 * translation to create, the other a gateway id and a translation Guid. GatewayWriter writes the
 * gateway id first in both. Each type also has a parameterless constructor that leaves its
 * properties at their defaults.
 */
namespace Scout.Plugins.Core.TerminalGateway.Translations
{
    using System;

    using Scout.Plugins.Core.Translations;

    public class GatewayTranslationCreationRequest
    {
        public GatewayTranslationCreationRequest(int gatewayId, GatewayTranslation gatewayTranslation)
        {
            this.GatewayId = gatewayId;
            this.Translation = gatewayTranslation;
        }

        public GatewayTranslationCreationRequest()
        {
        }

        public int GatewayId { get; set; }

        public GatewayTranslation Translation { get; set; }
    }


    public class GatewayTranslationIdRequest
    {
        public GatewayTranslationIdRequest()
        {
        }

        public GatewayTranslationIdRequest(int gatewayId, Guid translationId)
        {
            this.GatewayId = gatewayId;
            this.TranslationId = translationId;
        }

        public int GatewayId { get; set; }

        public Guid TranslationId { get; set; }
    }
}

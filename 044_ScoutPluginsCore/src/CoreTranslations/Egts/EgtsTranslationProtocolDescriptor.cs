/*
 * Describes the EGTS translation protocol using constant strings. Name and Title return the same
 * text, and none of the values depend on configuration.
 */
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Protocol;

namespace Scout.Plugins.Core.CoreTranslations.Egts
{
    public class EgtsTranslationProtocolDescriptor : IGatewayTranslationProtocolDescriptor
    {

        public string Name
        {
            get { return "Egts translation"; }
        }

        public string Title
        {
            get { return "Egts translation"; }
        }

        public string Description
        {
            get { return "Egts protocol"; }
        }
    }
}

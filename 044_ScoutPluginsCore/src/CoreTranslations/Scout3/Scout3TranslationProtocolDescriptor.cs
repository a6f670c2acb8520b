/*
 * Supplies fixed name, title and description strings for the ScoutOpen (Scout 3) translation
 * protocol, with no other logic.
 */
using Scout.Plugins.Core.Translations.Protocol;

namespace Scout.Plugins.Core.CoreTranslations.Scout3
{
    public class Scout3TranslationProtocolDescriptor : IGatewayTranslationProtocolDescriptor
    {
        public string Name { get { return "ScoutOpen"; } }

        public string Title { get { return "ScoutOpen"; } }

        public string Description { get { return "ScoutOpen (Scout 3) protocol"; } }
    }
}

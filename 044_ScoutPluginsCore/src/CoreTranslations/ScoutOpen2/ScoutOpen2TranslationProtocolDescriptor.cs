using Scout.Plugins.Core.Translations.Protocol;

namespace Scout.Plugins.Core.CoreTranslations.ScoutOpen2
{
    /// <summary>
    /// Describes the ScoutOpen2 translation protocol. Name and Title are fixed strings.
    /// </summary>
    public class ScoutOpen2TranslationProtocolDescriptor : IGatewayTranslationProtocolDescriptor
    {
        public string Name { get { return "ScoutOpen2"; } }

        public string Title { get { return "ScoutOpen2"; } }

        public string Description { get { return "ScoutOpen2 protocol"; } }
    }
}

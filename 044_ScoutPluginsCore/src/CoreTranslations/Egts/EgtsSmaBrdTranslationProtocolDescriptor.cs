using Scout.Plugins.Core.Translations.Protocol;

namespace Scout.Plugins.Core.CoreTranslations.Egts
{
    /// <summary>
    /// Fixed name and display text of the EGTS SmaBrd forwarding protocol, which keeps the Egts
    /// protocol settings.
    /// </summary>
    public class EgtsSmaBrdTranslationProtocolDescriptor : IGatewayTranslationProtocolDescriptor
    {

        public string Name
        {
            get { return "Egts SmaBrd translation"; }
        }

        public string Title
        {
            get { return "Egts SmaBrd translation"; }
        }

        public string Description
        {
            get { return "Egts SmaBrd protocol"; }
        }
    }
}

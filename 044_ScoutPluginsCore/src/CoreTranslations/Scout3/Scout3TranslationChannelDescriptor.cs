/*
 * Names the TCP channel with constant strings. Title and Description share the same text, and Name
 * is the short form "TCP".
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3
{
    using Scout.Plugins.Core.Translations;

    public class Scout3TranslationChannelDescriptor : IGatewayTranslationChannelDescriptor
    {
        public string Name
        {
            get
            {
                return "TCP";
            }
        }

        public string Title
        {
            get
            {
                return "TCP channel";
            }
        }

        public string Description
        {
            get
            {
                return "TCP channel";
            }
        }
    }
}

/*
 * Hands out one Scout3 channel reader and one writer. Each is created once per serializer instance
 * and kept in a read-only field, so repeated GetReader or GetWriter calls return the same objects.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

    public class Scout3TranslationChannelConfigurationSerializer : IGatewayTranslationChannelConfigurationSerializer
    {
        public IGatewayTranslationChannelConfigurationReader GetReader()
        {
            return this._reader;
        }

        public IGatewayTranslationChannelConfigurationWriter GetWriter()
        {
            return this._writer;
        }

        private readonly Scout3TranslationChannelConfigurationReader _reader = new Scout3TranslationChannelConfigurationReader();
        private readonly Scout3TranslationChannelConfigurationWriter _writer = new Scout3TranslationChannelConfigurationWriter();
    }
}

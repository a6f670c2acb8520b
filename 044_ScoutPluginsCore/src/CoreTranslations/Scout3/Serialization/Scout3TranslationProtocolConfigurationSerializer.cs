/*
 * Supplies the Scout3 protocol writer and reader. Each is made once per serializer and held in a
 * read-only field, so every GetWriter or GetReader call on an instance returns the same object.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    public class Scout3TranslationProtocolConfigurationSerializer : IGatewayTranslationProtocolConfigurationSerializer
    {
        public IGatewayTranslationProtocolConfigurationWriter GetWriter()
        {
            return this._writer;
        }

        public IGatewayTranslationProtocolConfigurationReader GetReader()
        {
            return this._reader;
        }

        private readonly Scout3TranslationProtocolConfigurationWriter _writer = new Scout3TranslationProtocolConfigurationWriter();
        private readonly Scout3TranslationProtocolConfigurationReader _reader = new Scout3TranslationProtocolConfigurationReader();
    }
}

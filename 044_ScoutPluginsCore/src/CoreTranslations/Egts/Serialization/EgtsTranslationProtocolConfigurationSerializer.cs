/*
 * Pairs one EGTS configuration writer with one reader. Both are created with the serializer and
 * kept in read-only fields, so every GetWriter or GetReader call on an instance returns the same
 * object.
 */
namespace Scout.Plugins.Core.CoreTranslations.Egts.Serialization
{
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    public class EgtsTranslationProtocolConfigurationSerializer : IGatewayTranslationProtocolConfigurationSerializer
    {
        public IGatewayTranslationProtocolConfigurationWriter GetWriter()
        {
            return this._writer;
        }

        public IGatewayTranslationProtocolConfigurationReader GetReader()
        {
            return this._reader;
        }

        private readonly EgtsTranslationProtocolConfigurationWriter _writer = new EgtsTranslationProtocolConfigurationWriter();
        private readonly EgtsTranslationProtocolConfigurationReader _reader = new EgtsTranslationProtocolConfigurationReader();
    }
}

namespace Scout.Plugins.Core.CoreTranslations.ScoutOpen2.Serialization
{
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    /// <summary>
    /// Hands out one shared writer and reader for the lifetime of the serializer.
    /// </summary>
    public class ScoutOpen2TranslationProtocolConfigurationSerializer : IGatewayTranslationProtocolConfigurationSerializer
    {
        public IGatewayTranslationProtocolConfigurationWriter GetWriter()
        {
            return this._writer;
        }

        public IGatewayTranslationProtocolConfigurationReader GetReader()
        {
            return this._reader;
        }

        private readonly ScoutOpen2TranslationProtocolConfigurationWriter _writer = new ScoutOpen2TranslationProtocolConfigurationWriter();
        private readonly ScoutOpen2TranslationProtocolConfigurationReader _reader = new ScoutOpen2TranslationProtocolConfigurationReader();
    }
}

namespace Scout.Plugins.Core.CoreTranslations.ScoutOpen2.Serialization
{
    using Scout.Plugins.Core.CoreTranslations.Scout3.Serialization;
    using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

    /// <summary>
    /// The ScoutOpen2 channel is a Scout3 TCP channel, so its reader and writer are the Scout3
    /// serializer's.
    /// </summary>
    public class ScoutOpen2TranslationChannelConfigurationSerializer : IGatewayTranslationChannelConfigurationSerializer
    {
        public IGatewayTranslationChannelConfigurationReader GetReader()
        {
            return this._scout3Serializer.GetReader();
        }

        public IGatewayTranslationChannelConfigurationWriter GetWriter()
        {
            return this._scout3Serializer.GetWriter();
        }

        private readonly Scout3TranslationChannelConfigurationSerializer _scout3Serializer = new Scout3TranslationChannelConfigurationSerializer();
    }
}

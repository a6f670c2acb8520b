/*
 * Supplies a reader and a writer for gateway translation channel configuration, the channel
 * counterpart of the protocol serializer.
 */
namespace Scout.Plugins.Core.Translations.Channel.Configuration.Serialization
{
    public interface IGatewayTranslationChannelConfigurationSerializer
    {
        IGatewayTranslationChannelConfigurationReader GetReader();
        IGatewayTranslationChannelConfigurationWriter GetWriter();
    }
}

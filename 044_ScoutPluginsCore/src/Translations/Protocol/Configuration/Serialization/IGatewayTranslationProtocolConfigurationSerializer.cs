/*
 * Supplies a reader and a writer for gateway translation protocol configuration, the protocol
 * counterpart of the channel serializer.
 */
namespace Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization
{
    public interface IGatewayTranslationProtocolConfigurationSerializer
    {
        IGatewayTranslationProtocolConfigurationReader GetReader();
        IGatewayTranslationProtocolConfigurationWriter GetWriter();
    }
}

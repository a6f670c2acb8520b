/*
 * Writes a Scout3 channel configuration through WriteNullableClass: first the host string, then
 * the port as an Int32. Scout3TranslationChannelConfigurationReader reads the two in the same
 * order, so changing the order on one side alone breaks the other.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Channel.Configuration;
    using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

    internal class Scout3TranslationChannelConfigurationWriter :
        ICustomWriter<Scout3TranslationChannelConfiguration>, IGatewayTranslationChannelConfigurationWriter
    {
        #region IGatewayTranslationChannelConfigurationWriter

        public void Write(SerializationStream stream, Scout3TranslationChannelConfiguration data)
        {
            stream.WriteNullableClass(data, WriteStreamConfiguration);
        }

        void ICustomWriter<IGatewayTranslationChannelConfiguration>.Write(
            SerializationStream stream, IGatewayTranslationChannelConfiguration data)
        {
            // The cast uses as, so a channel configuration of another type reaches
            // WriteNullableClass as null instead of throwing here.
            stream.WriteNullableClass(data as Scout3TranslationChannelConfiguration, WriteStreamConfiguration);
        }

        #endregion IGatewayTranslationChannelConfigurationWriter

        private static void WriteStreamConfiguration(SerializationStream stream, Scout3TranslationChannelConfiguration data)
        {
            stream.Write(data.Host);
            stream.Write(data.Port);
        }
    }
}

/*
 * Reads a Scout3 channel configuration as a host string followed by an Int32 port. This is the
 * same order in which Scout3TranslationChannelConfigurationWriter writes them. Both Read methods
 * go through ReadNullableClass with the same private method, so the typed and interface forms
 * behave identically.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Channel.Configuration;
    using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

    internal class Scout3TranslationChannelConfigurationReader :
        ICustomReader<Scout3TranslationChannelConfiguration>, IGatewayTranslationChannelConfigurationReader
    {
        #region IGatewayTranslationChannelConfigurationReader

        public Scout3TranslationChannelConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStreamConfiguration);
        }

        IGatewayTranslationChannelConfiguration ICustomReader<IGatewayTranslationChannelConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStreamConfiguration);
        }

        #endregion IGatewayTranslationChannelConfigurationReader

        /// <summary>
        /// No version byte or range check applies here. Any stored port value, including 0 or a
        /// negative number, is copied as it is.
        /// </summary>
        private static Scout3TranslationChannelConfiguration ReadStreamConfiguration(DeserializationStream stream)
        {
            var host = stream.ReadString();
            var port = stream.ReadInt32();

            return new Scout3TranslationChannelConfiguration { Host = host, Port = port };
        }
    }
}

/*
 * Writes a Scout3 protocol configuration through WriteNullableClass as a TimeSpan period, an Int32
 * buffer size, two booleans and an Int32 queue size. The interface overload forwards to the typed
 * Write.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    internal class Scout3TranslationProtocolConfigurationWriter :
        ICustomWriter<Scout3TranslationProtocolConfiguration>, IGatewayTranslationProtocolConfigurationWriter
    {
        #region IGatewayTranslationProtocolConfigurationWriter

        public void Write(SerializationStream stream, Scout3TranslationProtocolConfiguration data)
        {
            stream.WriteNullableClass(data, WriteConfiguration);
        }

        void ICustomWriter<IGatewayTranslationProtocolConfiguration>.Write(SerializationStream stream, IGatewayTranslationProtocolConfiguration data)
        {
            // A configuration of another type becomes null through the as cast and is passed on as
            // null.
            this.Write(stream, data as Scout3TranslationProtocolConfiguration);
        }

        #endregion IGatewayTranslationProtocolConfigurationWriter

        private static void WriteConfiguration(SerializationStream stream, Scout3TranslationProtocolConfiguration configuration)
        {
            stream.Write(configuration.TranslationPeriod);
            stream.Write(configuration.TranslationMaxBufferSize);
            stream.Write(configuration.IsExternalServers);
            stream.Write(configuration.IsExtendedAckMode);
            // Written last because Scout3TranslationProtocolConfigurationReader reads it only when
            // data remains. Keeping it at the end lets that reader also load data written without
            // it.
            stream.Write(configuration.MaxInternalQueueSize);
        }
    }
}

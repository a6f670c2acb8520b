/*
 * Reads a Scout3 protocol configuration in the order the matching writer uses: period, buffer
 * size, external flag, extended-ack flag, then queue size. Both Read methods go through
 * ReadNullableClass with the same private method.
 */
namespace Scout.Plugins.Core.CoreTranslations.Scout3.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    internal class Scout3TranslationProtocolConfigurationReader :
        ICustomReader<Scout3TranslationProtocolConfiguration>, IGatewayTranslationProtocolConfigurationReader
    {
        #region IGatewayTranslationProtocolConfigurationReader

        IGatewayTranslationProtocolConfiguration ICustomReader<IGatewayTranslationProtocolConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        public Scout3TranslationProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        #endregion IGatewayTranslationProtocolConfigurationReader

        private static Scout3TranslationProtocolConfiguration ReadConfiguration(DeserializationStream stream)
        {
            // No version byte precedes these fields, so the first four are always read
            // unconditionally.
            var tp = stream.ReadTimeSpan();
            var buffer = stream.ReadInt32();
            var isExternal = stream.ReadBoolean();
            var isExtended = stream.ReadBoolean();

            var configuration = new Scout3TranslationProtocolConfiguration
            {
                TranslationPeriod = tp,
                TranslationMaxBufferSize = buffer,
                IsExternalServers = isExternal,
                IsExtendedAckMode = isExtended
            };

            // The queue size comes last and is read only if the stream still has data. Bytes that
            // end after the two flags therefore load with MaxInternalQueueSize left at the
            // constructor's 10000000.
            if (stream.CanRead())
            {
                configuration.MaxInternalQueueSize = stream.ReadInt32();
            }

            return configuration;
        }
    }
}

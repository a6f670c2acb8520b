/*
 * Serializes an EGTS translation protocol configuration into a SerializationStream. Both Write
 * entry points end in WriteNullableClass, which calls WriteConfiguration to emit a version byte
 * and then the settings in a fixed order.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;
using System;

namespace Scout.Plugins.Core.CoreTranslations.Egts.Serialization
{
#region class EgtsTranslationProtocolConfigurationWriter
    internal class EgtsTranslationProtocolConfigurationWriter : ICustomWriter<EgtsTranslationProtocolConfiguration>, IGatewayTranslationProtocolConfigurationWriter
    {
    #region public
        public void Write(SerializationStream stream, EgtsTranslationProtocolConfiguration data)
        {
            stream.WriteNullableClass(data, WriteConfiguration);
        }
    #endregion

    #region private
        /// <summary>
        /// Written ahead of every field, so this number goes with the exact field order in
        /// WriteConfiguration.
        /// </summary>
        private const byte Version = 3;

        private static void WriteConfiguration(SerializationStream stream, EgtsTranslationProtocolConfiguration configuration)
        {
            stream.Write(Version);
            stream.Write(configuration.TranslationPeriod);
            stream.Write(configuration.TranslationMaxBufferSize);
            stream.Write(configuration.RepeatTimes);
            // DispatcherId goes through WriteNullable, with stream.Write passed in as the writer
            // for its value.
            stream.WriteNullable(configuration.DispatcherId, stream.Write);
            stream.Write(configuration.MaxInternalQueueSize);
        }
        
        void ICustomWriter<IGatewayTranslationProtocolConfiguration>.Write(SerializationStream stream, IGatewayTranslationProtocolConfiguration data)
        {
            // The `as` cast yields null for any configuration that is not an
            // EgtsTranslationProtocolConfiguration, so such input reaches the typed Write as null.
            Write(stream, (data as EgtsTranslationProtocolConfiguration));
        }

        #endregion

    }
    #endregion
}

namespace Scout.Plugins.Core.CoreTranslations.ScoutOpen2.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    /// <summary>
    /// Reads the ScoutOpen2 protocol settings in writer order: period, buffer, external flag,
    /// queue limit, virtual-sensors switch.
    /// </summary>
    internal class ScoutOpen2TranslationProtocolConfigurationReader :
        ICustomReader<ScoutOpen2TranslationProtocolConfiguration>, IGatewayTranslationProtocolConfigurationReader
    {
        #region IGatewayTranslationProtocolConfigurationReader

        IGatewayTranslationProtocolConfiguration ICustomReader<IGatewayTranslationProtocolConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        public ScoutOpen2TranslationProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        #endregion IGatewayTranslationProtocolConfigurationReader

        private static ScoutOpen2TranslationProtocolConfiguration ReadConfiguration(DeserializationStream stream)
        {
            return new ScoutOpen2TranslationProtocolConfiguration
            {
                TranslationPeriod = stream.ReadTimeSpan(),
                TranslationMaxBufferSize = stream.ReadInt32(),
                IsExternalServers = stream.ReadBoolean(),
                MaxInternalQueueSize = stream.ReadInt32(),
                DisableSendingVirtualSensors = stream.ReadBoolean()
            };
        }
    }
}

namespace Scout.Plugins.Core.CoreTranslations.ScoutOpen2.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    /// <summary>
    /// Writes the ScoutOpen2 protocol settings in the Scout3 order (without its extended-ack flag),
    /// with the virtual-sensors switch last.
    /// </summary>
    internal class ScoutOpen2TranslationProtocolConfigurationWriter :
        ICustomWriter<ScoutOpen2TranslationProtocolConfiguration>, IGatewayTranslationProtocolConfigurationWriter
    {
        #region IGatewayTranslationProtocolConfigurationWriter

        public void Write(SerializationStream stream, ScoutOpen2TranslationProtocolConfiguration data)
        {
            stream.WriteNullableClass(data, WriteConfiguration);
        }

        void ICustomWriter<IGatewayTranslationProtocolConfiguration>.Write(SerializationStream stream, IGatewayTranslationProtocolConfiguration data)
        {
            // A configuration of another type is passed on as null and written as a null entry.
            this.Write(stream, data as ScoutOpen2TranslationProtocolConfiguration);
        }

        #endregion IGatewayTranslationProtocolConfigurationWriter

        private static void WriteConfiguration(SerializationStream stream, ScoutOpen2TranslationProtocolConfiguration configuration)
        {
            stream.Write(configuration.TranslationPeriod);
            stream.Write(configuration.TranslationMaxBufferSize);
            stream.Write(configuration.IsExternalServers);
            stream.Write(configuration.MaxInternalQueueSize);
            stream.Write(configuration.DisableSendingVirtualSensors);
        }
    }
}

/*
 * Serializes a gateway translation channel configuration for the channel type id given to the
 * constructor. Write emits a nullable envelope tagged with ChannelConfigurationVersion around one
 * byte array. That array comes either from the writer of the serializer registered for the type
 * or, when none is registered, unchanged from a RawGatewayTranslationChannelConfiguration.
 * GatewayTranslationChannelConfigurationReader reads this layout back and checks the same version
 * constant.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations.Channel;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization
{
    public class GatewayTranslationChannelConfigurationWriter : ICustomWriter<IGatewayTranslationChannelConfiguration>
    {
        #region Public fields

        /// <summary>
        /// Version byte written with each non-null configuration; the channel reader compares
        /// against this same field, so the two sides stay in step.
        /// </summary>
        public static readonly byte ChannelConfigurationVersion = 1;

        #endregion

        #region Public methods

        public void Write(SerializationStream stream, IGatewayTranslationChannelConfiguration data)
        {
            stream.WriteNullableClassWithVersion(data, ChannelConfigurationVersion, 
                delegate(SerializationStream serializationStream, IGatewayTranslationChannelConfiguration channelConfiguration)
                    {
                        WriteChannelConfiguration(serializationStream, _channelTypeId, channelConfiguration);
                    });
        }

        #endregion

        #region Private methods

        private void WriteChannelConfiguration(SerializationStream stream, System.Guid channelTypeId, IGatewayTranslationChannelConfiguration configuration)
        {
            IGatewayTranslationChannelConfigurationSerializer serializer = GatewayTranslationChannelSerializationController.Instance.GetSerializer(channelTypeId);
            if (serializer == null)
            {
                // With no serializer for the type, only a raw configuration can be turned into
                // bytes; any other object throws.
                if (!(configuration is RawGatewayTranslationChannelConfiguration))
                {
                    throw new SerializationException($"Конфигурация канала трансляции типа {channelTypeId} не зарегистрирована.");
                }
                // Raw data is written as a single byte array, the same shape as the serialized
                // branch, so one ReadByteArray call on the reading side covers both cases.
                stream.Write(((RawGatewayTranslationChannelConfiguration)configuration).Data);
                return;
            }

            IGatewayTranslationChannelConfigurationWriter writer = serializer.GetWriter();
            if (writer == null)
            {
                // A registered serializer without a writer throws rather than writing nothing,
                // which would leave out the byte array the reader expects.
                throw new SerializationException($"Сериализатор для конфигурации канала трансляции шлюза типа {channelTypeId} не зарегистрирован.");
            }
            // The configuration is serialized into its own buffer first and then written as one
            // byte array, so the reader can take the payload whole and deserialize it separately.
            var fullChannelConfiguration = CustomSerializer.Instance.Serialize(writer, configuration);
            var configurationData = fullChannelConfiguration.ToByteArray();
            stream.Write(configurationData);
        }
        
        #endregion

        #region Construction and destruction

        public GatewayTranslationChannelConfigurationWriter(System.Guid channelTypeId)
        {
            _channelTypeId = channelTypeId;
        }
        #endregion

        private readonly System.Guid _channelTypeId;   
    }

}

/*
 * Deserializes a gateway translation channel configuration whose concrete type is chosen by the
 * channel type id given to the constructor. Read unwraps a nullable, versioned envelope and
 * accepts only the version that GatewayTranslationChannelConfigurationWriter writes. It then reads
 * the payload as one byte array and passes it to the reader of the serializer registered for that
 * channel type. If no serializer is registered, the bytes come back inside a
 * RawGatewayTranslationChannelConfiguration, which the writer can emit again unchanged.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations.Channel;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization
{
    public class GatewayTranslationChannelConfigurationReader : ICustomReader<IGatewayTranslationChannelConfiguration>
    {
        #region Public methods

        public IGatewayTranslationChannelConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(
                delegate(DeserializationStream deserializationStream, byte version)
                    {
                        // Only the writer's ChannelConfigurationVersion is accepted; any other
                        // version byte throws a SerializationException with no message. If the
                        // writer's constant changes without this check being extended, data tagged
                        // with the old version can no longer be read.
                        if (version == GatewayTranslationChannelConfigurationWriter.ChannelConfigurationVersion)
                        {
                            return ReadChannelConfiguration(deserializationStream, _channelTypeId);
                        }
                        throw new SerializationException();
                    });
        }
        
        #endregion

        #region Private methods

        private IGatewayTranslationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream, System.Guid channelTypeId)
        {
            // The payload is read before the serializer lookup, so the stream moves past it
            // whichever branch follows, including the raw fallback.
            Byte[] serializedConfiguration = stream.ReadByteArray();
            IGatewayTranslationChannelConfigurationSerializer serializer = GatewayTranslationChannelSerializationController.Instance.GetSerializer(channelTypeId);
            if (serializer == null)
            {
                // No serializer exists for this channel type, so the bytes are kept verbatim; the
                // writer accepts this raw wrapper and writes Data back as-is.
                return new RawGatewayTranslationChannelConfiguration { Data = serializedConfiguration };
            }
            IGatewayTranslationChannelConfigurationReader reader = serializer.GetReader();
            if (reader == null)
            {
                // A registered serializer that exposes no reader is treated as an error rather
                // than falling back to raw bytes.
                throw new SerializationException($"Десериализатор настроек канала трансляции шлюза типа {channelTypeId} не зарегистрирован.");
            }
            return CustomSerializer.Instance.Deserialize(reader, serializedConfiguration);
        }

        #endregion

        #region Construction and destruction

        public GatewayTranslationChannelConfigurationReader(System.Guid channelTypeId)
        {
            _channelTypeId = channelTypeId;
        }
        
        #endregion

        private readonly System.Guid _channelTypeId;
    }
}

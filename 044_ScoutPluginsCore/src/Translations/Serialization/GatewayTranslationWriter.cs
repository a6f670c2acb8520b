/*
 * Encodes gateway translations, their runtime info and the configuration DTOs into a
 * SerializationStream, in the exact field order GatewayTranslationReader expects. Each public
 * Write wraps a private writer in WriteNullableClass, and protocol and channel configurations go
 * through WriteProtocolConfiguration and WriteChannelConfiguration. Those either serialize a typed
 * configuration into a separate byte array with the serializer registered for its type id, or,
 * when none is registered, write back the bytes held by a raw configuration. Writing every
 * configuration as one byte array lets a reader without the matching serializer still step over
 * it.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations.Channel;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Channel.Configuration.Serialization;
using Scout.Plugins.Core.Translations.Protocol;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

namespace Scout.Plugins.Core.Translations.Serialization
{
    public class GatewayTranslationWriter :
        ICustomWriter<GatewayTranslation>,
        ICustomWriter<GatewayTranslationInfo>,
        ICustomWriter<GatewayTranslationProtocolConfigurationDto>,
        ICustomWriter<GatewayTranslationChannelConfigurationDto>
    {
        public static readonly byte ProtocolConfigurationVersion = 1;

        public static readonly byte ChannelConfigurationVersion = 1;

        /// <summary>Записывает трансляцию в поток сериализации.</summary>
        /// <param name="stream">Поток сериализации. Не может быть <see langword="null"/>.</param>
        /// <param name="data">Трансляция. Может быть <see langword="null"/>.</param>
        public void Write(SerializationStream stream, GatewayTranslation data)
        {
            stream.WriteNullableClass(data, WriteTranslation);
        }

        

        /// <summary>Записывает информацию о трансляции в поток сериализации.</summary>
        /// <param name="stream">Поток сериализации. Не может быть <see langword="null"/>.</param>
        /// <param name="data">Информация о трансляции. Может быть <see langword="null"/>.</param>
        public void Write(SerializationStream stream, GatewayTranslationInfo data)
        {
            stream.WriteNullableClass(data, WriteTranslationInfo);
        }

        /// <summary>Записывает дто, содержащее настройки протокола трансляции, в поток сериализации.</summary>
        /// <param name="stream">Поток сериализации. Не может быть <see langword="null"/>.</param>
        /// <param name="data">Дто, содержащее настройки протокола трансляции. Может быть <see langword="null"/>.</param>
        public void Write(SerializationStream stream, GatewayTranslationProtocolConfigurationDto data)
        {
            stream.WriteNullableClass(data, WriteGatewayTranslationProtocolConfigurationDto);
        }

        /// <summary>Записывает дто, содержащее настройки канала, по которому передаются сообщения трансляции, в поток сериализации.</summary>
        /// <param name="stream">Поток сериализации. Не может быть <see langword="null"/>.</param>
        /// <param name="data">Дто, содержащее настройки канала трансляции. Может быть <see langword="null"/>.</param>
        public void Write(SerializationStream stream, GatewayTranslationChannelConfigurationDto data)
        {
            stream.WriteNullableClass(data, WriteGatewayTranslationChannelConfigurationDto);
        }

        /// <summary>Записывает состояние трансляции в поток сериализации.</summary>
        /// <param name="stream">Поток сериализации. Не может быть <see langword="null"/>.</param>
        /// <param name="state">Состояние трансляции.</param>
        public static void WriteGatewayTranslationState(SerializationStream stream, GatewayTranslationState state)
        {
            // The enum is narrowed to a single byte; DeserializeGatewayTranslationState reads it
            // back with ReadByte and maps undefined values to Unknown.
            stream.Write((byte)state);
        }

        private void WriteTranslationInfo(SerializationStream stream, GatewayTranslationInfo translationInfo)
        {
            // The order must stay identical to ReadTranslationInfo. Adding or moving a field here
            // without the same change there misreads every value after it.
            stream.Write(translationInfo.IsStarted);
            WriteGatewayTranslationState(stream, translationInfo.TranslationState);
            stream.Write(translationInfo.TranslationStateDescription);
            stream.WriteNullableClass(translationInfo.Translation, WriteTranslation);
            stream.Write(translationInfo.TranslatedMessagesCount);
            stream.Write(translationInfo.EnqueuedMessagesCount);
        }

        private void WriteTranslation(SerializationStream stream, GatewayTranslation translation)
        {
            // The type ids come before the configurations because the reader needs them to pick
            // serializers before it reaches the configuration blobs.
            stream.Write(translation.Id);
            stream.Write(translation.ProtocolTypeId);
            stream.Write(translation.ChannelTypeId);
            stream.Write(translation.Name);
            // Null terminals are written as an empty array, so the reader sees an array either
            // way.
            stream.WriteArray(translation.Terminals ?? new DeviceId[0], stream.Write);
            // The lambda passes the translation's ProtocolTypeId, so the serializer is chosen by
            // that id, not by the configuration object's runtime type.
            stream.WriteNullableClass(translation.ProtocolConfiguration, configuration =>
                {
                    WriteProtocolConfiguration(stream, translation.ProtocolTypeId, configuration);
                });
            stream.WriteNullableClass(translation.ChannelConfiguration, configuration =>
                {
                    WriteChannelConfiguration(stream, translation.ChannelTypeId, configuration);
                });
        }

        private void WriteGatewayTranslationProtocolConfigurationDto(SerializationStream stream,
                                                                     GatewayTranslationProtocolConfigurationDto data)
        {
            stream.Write(data.ProtocolTypeId);
            // The type id is written even when Configuration is null, matching
            // ReadGatewayTranslationProtocolConfigurationDto, which always reads it first.
            stream.WriteNullableClass(data.Configuration, configuration => {
                                                   WriteProtocolConfiguration(stream, data.ProtocolTypeId,
                                                                              configuration);
                                               });
        }

        private void WriteGatewayTranslationChannelConfigurationDto(SerializationStream stream,
                                                             GatewayTranslationChannelConfigurationDto data)
        {
            // The channel type id is written unconditionally, then the optional configuration, in
            // the order ReadGatewayTranslationChannelConfigurationDto reads them.
            stream.Write(data.ChannelTypeId);
            stream.WriteNullableClass(data.Configuration, configuration =>
            {
                WriteChannelConfiguration(stream, data.ChannelTypeId,
                                          configuration);
            });
        }


        private void WriteProtocolConfiguration(SerializationStream stream, Guid protocolTypeId,
                                                IGatewayTranslationProtocolConfiguration configuration)
        {
            IGatewayTranslationProtocolConfigurationSerializer protocolSerializer =
                        GatewayTranslationProtocolSerializationController.Instance.GetSerializer(
                            protocolTypeId);
            // With no serializer for this id, only a raw configuration can be written. Its Data
            // goes out unchanged, which completes the round trip of bytes the reader kept. A typed
            // configuration here cannot be encoded, so it throws.
            if (protocolSerializer == null)
            {
                var rawConfiguration =
                    configuration as RawGatewayTranslationProtocolConfiguration;

                if (rawConfiguration == null)
                {
                    throw new SerializationException(string.Format("Конфигурация протокола типа {0} не зарегистрирована.", protocolTypeId));
                }

                stream.Write(rawConfiguration.Data);
                return;
            }


            IGatewayTranslationProtocolConfigurationWriter writer =
                protocolSerializer.GetWriter();
            // A registered serializer that supplies no writer is an error, mirroring the reader's
            // check for a missing reader.
            if (writer == null)
            {
                throw new SerializationException(string.Format("Сериализатор для конфигурации протокола трансляции шлюза типа {0} не зарегистрирован.", protocolTypeId));
            }

            // Serializing into a separate buffer and writing it as one byte array is what lets
            // ReadProtocolConfiguration take the blob with ReadByteArray before it knows whether
            // it can decode it.
            byte[] configurationData = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();
            stream.Write(configurationData);
        }

        /// <summary>
        /// Follows the same rules as WriteProtocolConfiguration, but looks up the channel
        /// serializer controller by ChannelTypeId.
        /// </summary>
        private void WriteChannelConfiguration(SerializationStream stream,
                                                          Guid channelTypeId,
                                                          IGatewayTranslationChannelConfiguration configuration)
        {
            IGatewayTranslationChannelConfigurationSerializer channelSerializer =
                        GatewayTranslationChannelSerializationController.Instance.GetSerializer(
                            channelTypeId);
            // With no channel serializer, only a RawGatewayTranslationChannelConfiguration is
            // accepted, and its bytes are written back exactly as they were read.
            if (channelSerializer == null)
            {
                var rawConfiguration =
                    configuration as RawGatewayTranslationChannelConfiguration;

                if (rawConfiguration == null)
                {
                    throw new SerializationException(string.Format("Конфигурация канала трансляции типа {0} не зарегистрирована.", channelTypeId));
                }

                stream.Write(rawConfiguration.Data);
                return;
            }


            IGatewayTranslationChannelConfigurationWriter writer =
                channelSerializer.GetWriter();
            if (writer == null)
            {
                throw new SerializationException(string.Format("Сериализатор для конфигурации канала трансляции шлюза типа {0} не зарегистрирован.", channelTypeId));
            }

            // The channel configuration is also wrapped as a single byte array, so
            // ReadChannelConfiguration can consume it even without a matching serializer.
            byte[] configurationData = CustomSerializer.Instance.Serialize(writer, configuration).ToByteArray();
            stream.Write(configurationData);
        }
    }
}

/*
 * Decodes gateway translations, their runtime info and the two configuration DTOs from a
 * DeserializationStream, mirroring GatewayTranslationWriter field for field. Each explicit Read
 * wraps a private reader in ReadNullableClass. The translation and DTO readers hand each
 * configuration blob to ReadProtocolConfiguration or ReadChannelConfiguration. Those look up a
 * serializer by type id in the process-wide controllers: with one, the blob becomes a typed
 * configuration; without one, the bytes are kept in a raw configuration object so they can be
 * written back unchanged.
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
    public class GatewayTranslationReader :
        ICustomReader<GatewayTranslation>,
        ICustomReader<GatewayTranslationInfo>,
        ICustomReader<GatewayTranslationProtocolConfigurationDto>,
        ICustomReader<GatewayTranslationChannelConfigurationDto>
    {
        GatewayTranslation ICustomReader<GatewayTranslation>.Read(DeserializationStream stream)
        {
            // Pairs with the WriteNullableClass call in the writer's Write for this type, which
            // the writer documents as accepting null.
            return stream.ReadNullableClass(ReadTranslation);
        }

        

        GatewayTranslationInfo ICustomReader<GatewayTranslationInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTranslationInfo);
        }

        GatewayTranslationProtocolConfigurationDto
            ICustomReader<GatewayTranslationProtocolConfigurationDto>.Read(
                DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGatewayTranslationProtocolConfigurationDto);
        }

        GatewayTranslationChannelConfigurationDto
            ICustomReader<GatewayTranslationChannelConfigurationDto>.Read(
                DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadGatewayTranslationChannelConfigurationDto);
        }

        public static GatewayTranslationState DeserializeGatewayTranslationState(DeserializationStream stream)
        {
            // The state arrives as one byte, matching the cast in WriteGatewayTranslationState. A
            // byte with no matching GatewayTranslationState member is returned as Unknown instead
            // of being cast into an undefined value.
            byte value = stream.ReadByte();
            if (!Enum.IsDefined(typeof(GatewayTranslationState), value))
            {
                return GatewayTranslationState.Unknown;    
            }
            return (GatewayTranslationState)value;
        }

        private GatewayTranslationInfo ReadTranslationInfo(DeserializationStream stream)
        {
            // The order must stay identical to WriteTranslationInfo: started flag, state,
            // description, nullable translation, then the two counters. Any difference shifts
            // every later value.
            var isStarted = stream.ReadBoolean();
            var state = DeserializeGatewayTranslationState(stream);
            var stateDescription = stream.ReadString();
            var translation = stream.ReadNullableClass(ReadTranslation);
            long translatedMessagesCount = stream.ReadInt64();
            long enqueuedMessagesCount = stream.ReadInt64();
            return new GatewayTranslationInfo
                {
                    IsStarted = isStarted,
                    Translation = translation,
                    TranslationState = state,
                    TranslationStateDescription = stateDescription,
                    TranslatedMessagesCount= translatedMessagesCount,
                    EnqueuedMessagesCount = enqueuedMessagesCount
                };
        }

        private GatewayTranslation ReadTranslation(DeserializationStream stream)
        {
            // Both type ids are read before the configurations because each configuration reader
            // needs its id to choose a serializer. The whole order matches WriteTranslation.
            Guid id = stream.ReadGuid();
            Guid protocolTypeId = stream.ReadGuid();
            Guid channelTypeId = stream.ReadGuid();
            var name = stream.ReadString();
            var terminals = stream.ReadArray(stream.ReadDeviceId);
            
            var protocolConfiguration = stream.ReadNullableClass(() => ReadProtocolConfiguration(stream, protocolTypeId));
            var channelConfiguration = stream.ReadNullableClass(() => ReadChannelConfiguration(stream, channelTypeId));
            // A null terminal array is replaced by an empty one, so a translation returned here
            // never has a null Terminals.
            return new GatewayTranslation
            {
                Id = id,
                ProtocolTypeId = protocolTypeId,
                ChannelTypeId = channelTypeId,
                ProtocolConfiguration = protocolConfiguration,
                ChannelConfiguration = channelConfiguration,
                Name = name,
                Terminals = terminals ?? new DeviceId[0]
            };
        }

        private GatewayTranslationProtocolConfigurationDto ReadGatewayTranslationProtocolConfigurationDto(
            DeserializationStream stream)
        {
            Guid protocolTypeId = stream.ReadGuid();
            // The type id is read even when the configuration is absent, because the writer always
            // writes it first.
            IGatewayTranslationProtocolConfiguration configuration = stream.ReadNullableClass(() => ReadProtocolConfiguration(stream, protocolTypeId));
            
            return new GatewayTranslationProtocolConfigurationDto
                       {
                           ProtocolTypeId = protocolTypeId,
                           Configuration = configuration
                       };
        }

        private GatewayTranslationChannelConfigurationDto ReadGatewayTranslationChannelConfigurationDto(
            DeserializationStream stream)
        {
            Guid channelTypeId = stream.ReadGuid();
            IGatewayTranslationChannelConfiguration configuration = stream.ReadNullableClass(() => ReadChannelConfiguration(stream, channelTypeId));
            
            return new GatewayTranslationChannelConfigurationDto
            {
                ChannelTypeId = channelTypeId,
                Configuration = configuration
            };
        }

        private IGatewayTranslationProtocolConfiguration ReadProtocolConfiguration(DeserializationStream stream, Guid protocolTypeId)
        {
            // The blob is always read first, so the outer stream moves past this configuration
            // whether or not a serializer is registered for the type.
            byte[] configurationData = stream.ReadByteArray();

            IGatewayTranslationProtocolConfigurationSerializer protocolSerializer =
                        GatewayTranslationProtocolSerializationController.Instance.GetSerializer(
                            protocolTypeId);
                
            // With no serializer for this id, the bytes are kept as they are. For example, a
            // translation with protocol id P, read where P has no serializer, gets a
            // RawGatewayTranslationProtocolConfiguration holding those bytes.
            // WriteProtocolConfiguration later writes the same bytes back.
            if (protocolSerializer == null)
            {
                return new RawGatewayTranslationProtocolConfiguration {Data = configurationData};
            }

            IGatewayTranslationProtocolConfigurationReader reader = protocolSerializer.GetReader();
            // A registered serializer that supplies no reader is a hard error, unlike the
            // tolerated case where no serializer is registered at all.
            if (reader == null)
            {
                throw new SerializationException(string.Format("Десериализатор настроек протокола трансляции шлюза типа {0} не зарегистрирован.", protocolTypeId));
            }

            // The configuration is decoded from its own byte array, apart from the outer stream.
            return CustomSerializer.Instance.Deserialize(reader, configurationData);
        }

        /// <summary>
        /// Follows the same scheme as ReadProtocolConfiguration, but uses the channel serializer
        /// controller, with RawGatewayTranslationChannelConfiguration as the fallback that keeps
        /// the unread bytes.
        /// </summary>
        private IGatewayTranslationChannelConfiguration ReadChannelConfiguration(DeserializationStream stream, Guid channelTypeId)
        {
            byte[] configurationData = stream.ReadByteArray();

            IGatewayTranslationChannelConfigurationSerializer channelSerializer =
                GatewayTranslationChannelSerializationController.Instance.GetSerializer(
                    channelTypeId);

            if (channelSerializer == null)
            {
                return new RawGatewayTranslationChannelConfiguration { Data = configurationData };
            }

            IGatewayTranslationChannelConfigurationReader reader = channelSerializer.GetReader();
            if (reader == null)
            {
                throw new SerializationException(string.Format("Десериализатор настроек канала трансляции шлюза типа {0} не зарегистрирован.", channelTypeId));
            }

            return CustomSerializer.Instance.Deserialize(reader, configurationData);
        }

    }

}

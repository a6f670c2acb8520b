/*
 * Rebuilds gateway translation objects from a DeserializationStream: the info collection, the DTO,
 * and the create and update requests. Each goes through an explicit ICustomReader implementation
 * that wraps its body in a nullable-class envelope. Info and DTO objects keep both configurations
 * as raw byte arrays. The create and update requests read both type ids first and then use them to
 * choose the protocol and channel configuration readers, so the ids must come before the
 * configurations in the stream. Each method's field order has to match the corresponding method of
 * P2GatewayTranslationsWriter.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization
{
    public sealed class P2GatewayTranslationsReader : ICustomReader<P2GatewayTranslationInfoCollection>, ICustomReader<P2GatewayTranslationDto>, 
        ICustomReader<P2GatewayTranslationCreateRequest>, ICustomReader<P2GatewayTranslationUpdateRequest>
    {
        #region ICustomReader<P2GatewayTranslationInfoCollection> implementation

        /// <summary>
        /// Explicit interface implementation, callable only through an
        /// ICustomReader&lt;P2GatewayTranslationInfoCollection&gt; reference; the envelope handles
        /// the null marker and hands the body to the static helper.
        /// </summary>
        P2GatewayTranslationInfoCollection ICustomReader<P2GatewayTranslationInfoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTranslationInfoCollection);
        }
        
        private static P2GatewayTranslationInfoCollection ReadTranslationInfoCollection(DeserializationStream stream)
        {
            // The inner collection is read as nullable too, so a non-null wrapper can still carry
            // a null Translations.
            return new P2GatewayTranslationInfoCollection(
                stream.ReadNullableCollection(ReadTranslationInfo)
            );
        }

        private static P2GatewayTranslationInfo ReadTranslationInfo(DeserializationStream stream)
        {
            // Read order: both ids, name, started flag, protocol type and bytes, channel type and
            // bytes, the enqueued counter, the translated counter, and finally the state byte.
            int domainTranslationId = stream.ReadInt32();
            int gatewayId = stream.ReadInt32();
            string name = stream.ReadString();
            bool isStarted = stream.ReadBoolean();
            Guid protocolTypeId = stream.ReadGuid();
            byte[] protocolConfiguration = stream.ReadByteArray();
            Guid channelTypeId = stream.ReadGuid();
            Byte[] channelConfiguration = stream.ReadByteArray();
            UInt64 enqueuedMessagesCount = stream.ReadUInt64();
            UInt64 translatedMessagesCount = stream.ReadUInt64();
            // The state travels as one byte and is cast back to GatewayTranslationState.
            GatewayTranslationState translationState = (GatewayTranslationState)stream.ReadByte();

            // The constructor expects translated before enqueued and channel before protocol
            // bytes, so arguments are passed in a different order from the one they were read in.
            return new P2GatewayTranslationInfo(domainTranslationId, gatewayId, name, isStarted, translationState, 
                protocolTypeId, channelTypeId, translatedMessagesCount, enqueuedMessagesCount, channelConfiguration, protocolConfiguration);            
        }
        #endregion

        #region ICustomReader<P2GatewayTranslationDto> implementation

        P2GatewayTranslationDto ICustomReader<P2GatewayTranslationDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTranslationDto);
        }
        
        private static P2GatewayTranslationDto ReadTranslationDto(DeserializationStream stream)
        {
            int gatewayId = stream.ReadInt32();
            int domainTranslationId = stream.ReadInt32();
            string name = stream.ReadString();
            string description = stream.ReadString();
            Guid protocolTypeId = stream.ReadGuid();
            Byte[] protocolConfiguration = stream.ReadByteArray();
            Guid channelTypeId = stream.ReadGuid();
            Byte[] channelConfiguration = stream.ReadByteArray();
            // Terminal ids are read as a non-nullable collection of Int32 values.
            IReadOnlyList<int> assignedTerminals = stream.ReadCollection(() => stream.ReadInt32());
            
            return new P2GatewayTranslationDto(gatewayId, domainTranslationId, name, description, 
                protocolTypeId, channelTypeId, protocolConfiguration, channelConfiguration, assignedTerminals);            
        }
        #endregion

        #region ICustomReader<P2GatewayTranslationCreateRequest> implementation

        P2GatewayTranslationCreateRequest ICustomReader<P2GatewayTranslationCreateRequest>.Read(DeserializationStream stream)
        {
            // Same nullable envelope as the other readers; a null marker yields null without
            // calling the helper.
            return stream.ReadNullableClass(ReadTranslationCreateRequest);
        }

        private P2GatewayTranslationCreateRequest ReadTranslationCreateRequest(DeserializationStream stream)
        {
            // Create requests begin with the gateway id; no translation id exists yet.
            var gatewayId = stream.ReadInt32();
            var name = stream.ReadString();
            var description = stream.ReadString();
            // Both type ids are read before either configuration, because each configuration
            // reader needs its id up front.
            Guid protocolTypeId = stream.ReadGuid();
            Guid channelTypeId = stream.ReadGuid();
            // A new reader is built per call because it holds only the protocol type id just read;
            // it consumes its own nullable, versioned envelope.
            IGatewayTranslationProtocolConfiguration protocolConfiguration = new GatewayTranslationProtocolConfigurationReader(protocolTypeId).Read(stream);
            // The channel configuration follows the protocol configuration, the same order the
            // writer uses.
            IGatewayTranslationChannelConfiguration channelConfiguration = new GatewayTranslationChannelConfigurationReader(channelTypeId).Read(stream);
            // Assigned terminals come last as a non-nullable list of Int32 values.
            IReadOnlyList<int> assignedTerminals = stream.ReadCollection(() => stream.ReadInt32());

            return new P2GatewayTranslationCreateRequest(gatewayId, name, description, 
                protocolTypeId, channelTypeId, protocolConfiguration, channelConfiguration, assignedTerminals);
        }
        #endregion
        #region ICustomReader<P2GatewayTranslationUpdateRequest> implementation

        P2GatewayTranslationUpdateRequest ICustomReader<P2GatewayTranslationUpdateRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTranslationUpdateRequest);
        }

        private P2GatewayTranslationUpdateRequest ReadTranslationUpdateRequest(DeserializationStream stream)
        {
            // Update requests begin with the translation id where create requests have the gateway
            // id; the rest of the layout matches the create request.
            int domainTranslationId = stream.ReadInt32();
            var name = stream.ReadString();
            var description = stream.ReadString();
            Guid protocolTypeId = stream.ReadGuid();
            Guid channelTypeId = stream.ReadGuid();
            // As in the create path, the ids read just above select the protocol and channel
            // configuration readers.
            IGatewayTranslationProtocolConfiguration protocolConfiguration = new GatewayTranslationProtocolConfigurationReader(protocolTypeId).Read(stream);
            IGatewayTranslationChannelConfiguration channelConfiguration = new GatewayTranslationChannelConfigurationReader(channelTypeId).Read(stream);
            IReadOnlyList<int> assignedTerminals = stream.ReadCollection(() => stream.ReadInt32());

            return new P2GatewayTranslationUpdateRequest(domainTranslationId, name, description, 
                protocolTypeId, channelTypeId, protocolConfiguration, channelConfiguration, assignedTerminals);
        }
        #endregion
    }
}

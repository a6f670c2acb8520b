/*
 * Writes gateway translation objects to a SerializationStream: the info collection, the DTO, and
 * the create and update requests. Each goes through a public Write overload that wraps the body in
 * a nullable-class envelope. Info and DTO objects write both configurations as the byte arrays
 * they already hold. The create and update requests write both type ids first and then serialize
 * the typed configurations with writers chosen by those ids, so the reader can select the matching
 * readers. P2GatewayTranslationsReader reads these layouts back.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations.Serialization
{
    public sealed class P2GatewayTranslationsWriter : ICustomWriter<P2GatewayTranslationInfoCollection>, 
        ICustomWriter<P2GatewayTranslationDto>, ICustomWriter<P2GatewayTranslationCreateRequest>, 
        ICustomWriter<P2GatewayTranslationUpdateRequest>
    {
        #region ICustomWriter<P2GatewayTranslationInfoCollection> implementation

        public void Write(SerializationStream stream, P2GatewayTranslationInfoCollection data)
        {
            stream.WriteNullableClass(data, WriteTranslationInfoCollection);            
        }

        private static void WriteTranslationInfoCollection(SerializationStream stream, P2GatewayTranslationInfoCollection data)
        {
            // Written as a nullable collection, so a null Translations is kept as null instead of
            // being rejected.
            stream.WriteNullableCollection(data.Translations, WriteTranslationInfo);          
        }

        private static void WriteTranslationInfo(SerializationStream stream, P2GatewayTranslationInfo data)
        {
            // Write order: both ids, name, started flag, protocol type and bytes, channel type and
            // bytes, the two counters, and then the state.
            stream.Write(data.DomainTranslationId);
            stream.Write(data.GatewayId);
            stream.Write(data.Name);
            stream.Write(data.IsStarted);
            stream.Write(data.ProtocolTypeId);
            stream.Write(data.ProtocolConfiguration);
            stream.Write(data.ChannelTypeId);
            stream.Write(data.ChannelConfiguration);
            // The enqueued count goes before the translated count, the order the reader expects.
            stream.Write(data.EnqueuedMessagesCount);
            stream.Write(data.TranslatedMessagesCount);
            // The state enum is narrowed to a single byte.
            stream.Write((Byte)data.TranslationState);
        }
        #endregion

        #region ICustomWriter<P2GatewayTranslationDto> implementation

        public void Write(SerializationStream stream, P2GatewayTranslationDto data)
        {
            stream.WriteNullableClass(data, WriteTranslationDto);
        }

        private static void WriteTranslationDto(SerializationStream stream, P2GatewayTranslationDto data)
        {
            stream.Write(data.DomainTranslationId);
            stream.Write(data.GatewayId);
            stream.Write(data.Name);
            stream.Write(data.Description);
            stream.Write(data.ProtocolTypeId);
            stream.Write(data.ProtocolConfiguration);
            stream.Write(data.ChannelTypeId);
            stream.Write(data.ChannelConfiguration);
            // Terminal ids go out as a non-nullable collection, each element written with
            // stream.Write.
            stream.WriteCollection(data.AssignedTerminals, stream.Write);
        }
        #endregion

        #region ICustomWriter<P2GatewayTranslationCreateRequest> implementation
        
        public void Write(SerializationStream stream, P2GatewayTranslationCreateRequest data)
        {
            stream.WriteNullableClass(data, WriteTranslationCreateRequest);
        }
        
        private void WriteTranslationCreateRequest(SerializationStream stream, P2GatewayTranslationCreateRequest data)
        {
            // Create requests begin with the gateway id, matching the first read in the
            // create-request reader.
            stream.Write(data.GatewayId);
            stream.Write(data.Name);
            stream.Write(data.Description);
            // Type ids come before the configurations because the reader needs them to choose the
            // configuration readers.
            stream.Write(data.ProtocolTypeId);
            stream.Write(data.ChannelTypeId);
            // Each configuration writer adds its own nullable, versioned envelope; protocol is
            // written before channel, matching the reader.
            new GatewayTranslationProtocolConfigurationWriter(data.ProtocolTypeId).Write(stream, data.ProtocolConfiguration);
            new GatewayTranslationChannelConfigurationWriter(data.ChannelTypeId).Write(stream, data.ChannelConfiguration);
            stream.WriteCollection(data.AssignedTerminals, stream.Write);
        }
        #endregion
        #region ICustomWriter<P2GatewayTranslationUpdateRequest> implementation
        
        public void Write(SerializationStream stream, P2GatewayTranslationUpdateRequest data)
        {
            stream.WriteNullableClass(data, WriteTranslationUpdateRequest);
        }
        
        private void WriteTranslationUpdateRequest(SerializationStream stream, P2GatewayTranslationUpdateRequest data)
        {
            // Update requests begin with the translation id where create requests write the
            // gateway id.
            stream.Write(data.TranslationId);
            stream.Write(data.Name);
            stream.Write(data.Description);
            stream.Write(data.ProtocolTypeId);
            stream.Write(data.ChannelTypeId);
            // Same configuration writers and order as the create path, keyed by this request's
            // type ids.
            new GatewayTranslationProtocolConfigurationWriter(data.ProtocolTypeId).Write(stream, data.ProtocolConfiguration);
            new GatewayTranslationChannelConfigurationWriter(data.ChannelTypeId).Write(stream, data.ChannelConfiguration);
            stream.WriteCollection(data.AssignedTerminals, stream.Write);
        }
        #endregion
    }
}

/*
 * Immutable runtime snapshot of a gateway translation: its identity, state, started flag, protocol
 * and channel type ids with their configurations as raw bytes, and two message counters.
 * P2GatewayTranslationsWriter writes these fields to a stream, and P2GatewayTranslationsReader
 * rebuilds the object from them.
 */
using System;
using Scout.Plugins.Core.Translations;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    public class P2GatewayTranslationInfo
    {
        public readonly int DomainTranslationId;
        public readonly int GatewayId;
        public readonly string Name;
        public readonly bool IsStarted;
        public readonly GatewayTranslationState TranslationState;
        public readonly Guid ProtocolTypeId;
        public readonly Guid ChannelTypeId;
        /// <summary>
        /// Unsigned 64-bit counters, so they can never hold a negative value.
        /// </summary>
        public readonly UInt64 TranslatedMessagesCount;
        public readonly UInt64 EnqueuedMessagesCount;
        public readonly Byte[] ProtocolConfiguration;
        public readonly Byte[] ChannelConfiguration;

        /// <summary>
        /// Parameter order differs from field order: translated comes before enqueued, and channel
        /// bytes come before protocol bytes. Positional callers must follow the parameter list, not
        /// the field list.
        /// </summary>
        public P2GatewayTranslationInfo(int domainTranslationId, int gatewayId, string name, bool isStarted, GatewayTranslationState translationState, Guid protocolTypeId, Guid channelTypeId, UInt64 translatedMessagesCount, UInt64 enqueuedMessagesCount, Byte[] channelConfiguration, Byte[] protocolConfiguration)
        {
            DomainTranslationId = domainTranslationId;
            GatewayId = gatewayId;
            Name = name;
            IsStarted = isStarted;
            TranslationState = translationState;
            ProtocolTypeId = protocolTypeId;
            ChannelTypeId = channelTypeId;
            TranslatedMessagesCount = translatedMessagesCount;
            EnqueuedMessagesCount = enqueuedMessagesCount;
            ChannelConfiguration = channelConfiguration;
            ProtocolConfiguration = protocolConfiguration;
        }
    }
}

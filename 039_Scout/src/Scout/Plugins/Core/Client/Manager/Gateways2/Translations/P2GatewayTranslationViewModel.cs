/*
 * Holds one gateway translation for callers to read: its ids, name, description, channel and
 * protocol type Guids with their configuration objects, and the terminals assigned to it. The
 * constructor sets every member once, and the private setters and readonly field leave no way to
 * change them from outside the class afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
    public class P2GatewayTranslationViewModel
    {
        /// <summary>
        /// Stores the collection reference exactly as passed; this class makes no copy of its own.
        /// </summary>
        public readonly IReadOnlyCollection<Int32> AssignedTerminals;
        public Int32 TranslationId { get; private set; }
        public Int32 GatewayId { get; private set; }
        public String TranslationName { get; private set; }
        public String Description { get; private set; }
        public Guid ChannelTypeId { get; private set; }
        public Guid ProtocolTypeId { get; private set; }
        public IGatewayTranslationChannelConfiguration ChannelConfiguration { get; private set; }
        public IGatewayTranslationProtocolConfiguration ProtocolConfiguration { get; private set; }

        /// <summary>
        /// Keeps the JIT from inlining this constructor into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public P2GatewayTranslationViewModel(
            IReadOnlyCollection<Int32> assignedTerminals,
            Int32 translationId,
            Int32 gatewayId,
            String translationName,
            String description, 
            Guid channelTypeId,
            Guid protocolTypeId,
            IGatewayTranslationChannelConfiguration channelConfiguration,
            IGatewayTranslationProtocolConfiguration protocolConfiguration
            )
        {
            // No argument is checked, so null strings, configurations or collections are kept as
            // null.
            AssignedTerminals = assignedTerminals;
            TranslationId = translationId;
            GatewayId = gatewayId;
            TranslationName = translationName;
            Description = description;
            ChannelTypeId = channelTypeId;
            ProtocolTypeId = protocolTypeId;
            ChannelConfiguration = channelConfiguration;
            ProtocolConfiguration = protocolConfiguration;
        }
    }
}

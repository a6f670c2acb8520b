/*
 * Immutable input for creating a gateway translation: the gateway it belongs to, its name and
 * description, the protocol and channel type identifiers with their typed configuration objects,
 * and the terminals to assign. Every field is readonly and is set once by the constructor. Unlike
 * P2GatewayTranslationDto, it has no domain translation identifier, and it holds configurations as
 * interface objects rather than byte arrays.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Channel.Configuration;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Запрос на создание трансляции шлюза в терминал.
    /// </summary>
    public class P2GatewayTranslationCreateRequest
    {
        /// <summary>
        /// Идентификатор шлюза.
        /// </summary>
        public readonly int GatewayId;
        /// <summary>
        /// Название трансляции.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Описание трансляции.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Идентификатор типа протокола трансляции.
        /// </summary>
        public readonly System.Guid ProtocolTypeId;

        /// <summary>
        /// Идентификатор типа канала трансляции.
        /// </summary>
        public readonly System.Guid ChannelTypeId;

        /// <summary>
        /// Конфигурация протокола.
        /// </summary>
        public readonly IGatewayTranslationProtocolConfiguration ProtocolConfiguration;

        /// <summary>
        /// Channel configuration object, kept as the interface instance the caller passed. The
        /// constructor does not check it, so it may be null.
        /// </summary>
        public readonly IGatewayTranslationChannelConfiguration ChannelConfiguration;

        /// <summary>
        /// Identifiers of the terminals to assign. The caller's collection reference is stored as
        /// is, so an empty collection or duplicate entries pass through unchanged.
        /// </summary>
        public readonly IReadOnlyCollection<int> AssignedTerminals;
        
        /// <summary>
        /// Assigns each argument to its matching field, without validation or default values.
        /// </summary>
        public P2GatewayTranslationCreateRequest(
            int gatewayId,
            string name,
            string description,
            System.Guid protocolTypeId,
            System.Guid channelTypeId,
            IGatewayTranslationProtocolConfiguration protocolConfiguration,
            IGatewayTranslationChannelConfiguration channelConfiguration,
            IReadOnlyCollection<int> assignedTerminals)
        {
            GatewayId = gatewayId;
            Name = name;
            Description = description;
            ProtocolTypeId = protocolTypeId;
            ChannelTypeId = channelTypeId;
            ProtocolConfiguration = protocolConfiguration;
            ChannelConfiguration = channelConfiguration;
            AssignedTerminals = assignedTerminals;
        }    
    }
}

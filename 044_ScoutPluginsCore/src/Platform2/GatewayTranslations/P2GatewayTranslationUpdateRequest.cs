/*
 * Immutable input for changing an existing gateway translation, which it selects by TranslationId.
 * It carries the new name, description, protocol and channel type identifiers, typed configuration
 * objects and assigned terminals. Unlike the create request, it has no gateway identifier. Every
 * field is readonly and is set once by the constructor.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using Scout.Plugins.Core.Translations.Channel.Configuration;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Запрос на изменение трансляции шлюза в терминал.
    /// </summary>
    public class P2GatewayTranslationUpdateRequest
    {
        /// <summary>
        /// Идентификатор трансляции.
        /// </summary>
        public readonly int TranslationId;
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
        /// Identifiers of the terminals assigned after the change. The caller's collection
        /// reference is stored as is, so an empty collection or duplicate entries pass through
        /// unchanged.
        /// </summary>
        public readonly IReadOnlyCollection<int> AssignedTerminals;
        
        /// <summary>
        /// Assigns each argument to its matching field, without validation or default values.
        /// </summary>
        public P2GatewayTranslationUpdateRequest(
            int translationId,
            string name,
            string description,
            System.Guid protocolTypeId,
            System.Guid channelTypeId,
            IGatewayTranslationProtocolConfiguration protocolConfiguration,
            IGatewayTranslationChannelConfiguration channelConfiguration,
            IReadOnlyCollection<int> assignedTerminals)
        {
            TranslationId = translationId;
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

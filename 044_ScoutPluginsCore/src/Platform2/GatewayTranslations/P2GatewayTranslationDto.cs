using System.Collections.Generic;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Объект передачи трансляции шлюза в терминал.
    /// </summary>
    public class P2GatewayTranslationDto
    {
        /// <summary>
        /// Доменный идентификатор трансляции.
        /// </summary>
        public readonly int DomainTranslationId;
        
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
        public readonly byte[] ProtocolConfiguration;

        /// <summary>
        /// Channel configuration as already serialized bytes, stored by reference.
        /// </summary>
        public readonly byte[] ChannelConfiguration;

        /// <summary>
        /// Ids of the terminals receiving the gateway's data. Stored without copying.
        /// </summary>
        public readonly IReadOnlyCollection<int> AssignedTerminals;
        
        /// <summary>
        /// Carries both the domain translation id and the gateway id. Values are stored unchanged.
        /// </summary>
        public P2GatewayTranslationDto(
            int domainTranslationId,
            int gatewayId,
            string name,
            string description,
            System.Guid protocolTypeId,
            System.Guid channelTypeId,
            byte[] protocolConfiguration,
            byte[] channelConfiguration,
            IReadOnlyCollection<int> assignedTerminals)
        {
            DomainTranslationId = domainTranslationId;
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

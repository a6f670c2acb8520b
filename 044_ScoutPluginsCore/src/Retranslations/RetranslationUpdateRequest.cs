using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Запрос на изменение дублирования.
    /// </summary>
    public sealed class RetranslationUpdateRequest
    {
        /// <summary>
        /// Идентификатор домена дублирования.
        /// </summary>
        public readonly int DomainId;

        /// <summary>
        /// Название дублирования.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Описание дублирования.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Идентификатор типа протокола дублирования.
        /// </summary>
        public readonly Guid ProtocolTypeGuid;

        /// <summary>
        /// Идентификатор типа канала дублирования.
        /// </summary>
        public readonly Guid ChannelTypeGuid;

        /// <summary>
        /// Конфигурация протокола дублирования.
        /// </summary>
        public readonly byte[] ProtocolConfiguration;

        /// <summary>
        /// Конфигурация канала дублирования.
        /// </summary>
        public readonly byte[] ChannelConfiguration;

        /// <summary>
        /// Идентификаторы привязанных терминалов.
        /// </summary>
        public readonly IReadOnlyCollection<int> AssignedTerminals;

        /// <summary>
        /// Идентификаторы терминалов в дублировании.
        /// </summary>
        public readonly IReadOnlyCollection<RetranslationTerminalIdDto> RetranslationTerminalIds;

        public RetranslationUpdateRequest(int domainId, string name, string description, Guid protocolTypeGuid, Guid channelTypeGuid, byte[] protocolConfiguration, byte[] channelConfiguration, IReadOnlyCollection<int> assignedTerminals, IReadOnlyCollection<RetranslationTerminalIdDto> retranslationTerminalIds)
        {
            this.DomainId = domainId;
            this.Name = name;
            this.Description = description;
            this.ProtocolTypeGuid = protocolTypeGuid;
            this.ChannelTypeGuid = channelTypeGuid;
            this.ProtocolConfiguration = protocolConfiguration;
            this.ChannelConfiguration = channelConfiguration;
            this.AssignedTerminals = assignedTerminals;
            this.RetranslationTerminalIds = retranslationTerminalIds;
        }
    }
}

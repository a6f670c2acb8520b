using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Запрос на создание дублирования.
    /// </summary>
    public sealed class RetranslationCreationRequest
    {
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

        public RetranslationCreationRequest(string name, string description, Guid protocolTypeGuid, Guid channelTypeGuid, byte[] protocolConfiguration, byte[] channelConfiguration, IReadOnlyCollection<int> assignedTerminals, IReadOnlyCollection<RetranslationTerminalIdDto> retranslationTerminalIds)
        {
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

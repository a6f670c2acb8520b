using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Дублирование без привязанных терминалов, как его отдаёт сервер.
    /// </summary>
    public sealed class RetranslationPreviewDto
    {
        /// <summary>
        /// Идентификатор домена дублирования.
        /// </summary>
        public readonly int DomainId;

        /// <summary>
        /// Признак того, что дублирование запущено.
        /// </summary>
        public readonly bool IsStarted;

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
        /// Дополнительные настройки дублирования.
        /// </summary>
        public readonly IReadOnlyDictionary<string, string> Properties;

        public RetranslationPreviewDto(int domainId, bool isStarted, string name, string description, Guid protocolTypeGuid, Guid channelTypeGuid, byte[] protocolConfiguration, byte[] channelConfiguration, IReadOnlyDictionary<string, string> properties)
        {
            this.DomainId = domainId;
            this.IsStarted = isStarted;
            this.Name = name;
            this.Description = description;
            this.ProtocolTypeGuid = protocolTypeGuid;
            this.ChannelTypeGuid = channelTypeGuid;
            this.ProtocolConfiguration = protocolConfiguration;
            this.ChannelConfiguration = channelConfiguration;
            this.Properties = properties;
        }
    }
}

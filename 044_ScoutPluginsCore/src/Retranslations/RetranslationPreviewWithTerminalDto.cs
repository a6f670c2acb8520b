using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Dto для Платформы2.0/Сервера.
    /// </summary>
    public sealed class RetranslationPreviewWithTerminalDto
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

        /// <summary>
        /// Коллекция привязанных терминалов, в виде уникальных идентификаторов, дублирования.
        /// </summary>
        public readonly IReadOnlyCollection<string> AssignedTerminals;

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="domainId">Идентификатор домена дублирования.</param>
        /// <param name="isStarted">Признак того, что дублирование запущено.</param>
        /// <param name="name">Название дублирования.</param>
        /// <param name="description">Описание дублирования.</param>
        /// <param name="protocolTypeGuid">Идентификатор типа протокола дублирования.</param>
        /// <param name="channelTypeGuid">Идентификатор типа канала дублирования.</param>
        /// <param name="protocolConfiguration">Конфигурация протокола дублирования.</param>
        /// <param name="channelConfiguration">Конфигурация канала дублирования.</param>
        /// <param name="properties">Дополнительные настройки дублирования.</param>
        /// <param name="assignedTerminals"> Коллекция привязанных терминалов, в виде уникальных идентификаторов, дублирования.</param>
        public RetranslationPreviewWithTerminalDto(int domainId, bool isStarted,
            string name, string description,
            Guid protocolTypeGuid, Guid channelTypeGuid,
            byte[] protocolConfiguration, byte[] channelConfiguration,
            IReadOnlyDictionary<string, string> properties, IReadOnlyCollection<string> assignedTerminals)
        {
            // Every argument is stored as given. The byte arrays and collections are not copied,
            // so later changes by the caller show through the readonly fields.
            this.DomainId = domainId;
            this.IsStarted = isStarted;
            this.Name = name;
            this.Description = description;
            this.ProtocolTypeGuid = protocolTypeGuid;
            this.ChannelTypeGuid = channelTypeGuid;
            this.ProtocolConfiguration = protocolConfiguration;
            this.ChannelConfiguration = channelConfiguration;
            this.Properties = properties;
            this.AssignedTerminals = assignedTerminals;
        }
    }
}

using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Translations;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Информация о терминалах, трансляциях, каналах и протоколах, представлялемая с процесса Scout.Platform.2.0.
    /// </summary>
    public class P2GatewayTranslationWithTerminalsInfo : P2GatewayTranslationInfo
    {
        /// <summary>
        /// Привязанные терминалы.
        /// </summary>
        public readonly IReadOnlyCollection<string> AssignedTerminals;

        /// <summary>
        /// Инициализация.
        /// </summary>
        /// <param name="domainTranslationId">Идентификатор трансляции.</param>
        /// <param name="gatewayId">Идентификатор сессии трансляции.</param>
        /// <param name="name">Название трансляции.</param>
        /// <param name="isStarted">Признак запуска трансляции.</param>
        /// <param name="translationState">Состояние трансляции.</param>
        /// <param name="protocolTypeId">Идентификатор типа протокола трансляции.</param>
        /// <param name="channelTypeId">Идентификатор типа канала трансляции.</param>
        /// <param name="translatedMessagesCount">Количество обработанных сообщений.</param>
        /// <param name="enqueuedMessagesCount">Количество сообщений, ожидающих обработку.</param>
        /// <param name="channelConfiguration">Конфигурация канала трансляции.</param>
        /// <param name="protocolConfiguration">Конфигурация транспортного протокола трансляции.</param>
        /// <param name="assignedTerminals">Коллекция привязанных терминалов.</param>
        public P2GatewayTranslationWithTerminalsInfo(int domainTranslationId,
            int gatewayId,
            string name, bool isStarted,
            GatewayTranslationState translationState,
            Guid protocolTypeId, Guid channelTypeId,
            ulong translatedMessagesCount, ulong enqueuedMessagesCount,
            byte[] channelConfiguration, byte[] protocolConfiguration,
            IReadOnlyCollection<string> assignedTerminals) : base(domainTranslationId, gatewayId, name, isStarted, translationState, protocolTypeId, channelTypeId, translatedMessagesCount, enqueuedMessagesCount, channelConfiguration, protocolConfiguration)
        {
            // The terminal list is stored as given, with no copy or null check; all other values
            // go to the base class.
            AssignedTerminals = assignedTerminals;
        }
    }
}
